using System;
using System.IO;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Processes.PickMaster
{
    /// <summary>
    /// Starts the Tune view on a project file: the one named on the command line, else the sample
    /// beside the program.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            string projectFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleProject.xml");
            Application.Run(CreateView(new PmProject(projectFile, new CellRuntime())));
        }

        /// <summary>The Tune view on the project, with the strings resource.</summary>
        public static PmViewTune CreateView(PmProject project)
        {
            TpsResourceManager resMan = new TpsResourceManager("DRAVEVIO.Robotics.Processes.PickMaster.Strings", typeof(Program).Assembly);
            return new PmViewTune(project, resMan);
        }
    }
}
