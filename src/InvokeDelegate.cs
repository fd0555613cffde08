/*
 * Declares one delegate type that takes no arguments and returns nothing.
 */
namespace DRAVEVIO.Robotics.Processes.PickMaster
{
    public delegate void InvokeDelegate();
}
