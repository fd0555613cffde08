// Stand-in for the cell runtime: on a real cell the server that takes tune requests and passes them
// to the robot controllers. This one prints each request and answers its status: the failure for an
// undefined parameter, else SUCCESS.
using System;

namespace DRAVEVIO.Robotics.Processes.PickMaster
{
    public class CellRuntime
    {
        public PMRC_STATUS SetWorkAreaTune(int index, float value, int id, PMRC_WORK_AREA_TUNE_PARAMETER parameter)
        {
            Console.WriteLine("Runtime: work area {0} (index {1}) {2} = {3}", id, index, parameter, value);
            return PMRC_STATUS.SUCCESS;
        }

        public PMRC_STATUS SetProductTune(int index, float value, int id, bool applyToLowerLayers, PMRC_PRODUCT_TUNE_PARAMETER parameter)
        {
            Console.WriteLine("Runtime: item {0} (index {1}) {2} = {3}, lower layers {4}", id, index, parameter, value, applyToLowerLayers);
            return parameter == PMRC_PRODUCT_TUNE_PARAMETER.PMRC_PRODUCT_TUNE_UNDEFINED ? PMRC_STATUS.FAILURE : PMRC_STATUS.SUCCESS;
        }

        public PMRC_STATUS ResetTuneValues()
        {
            Console.WriteLine("Runtime: reset all tune values");
            return PMRC_STATUS.SUCCESS;
        }
    }
}
