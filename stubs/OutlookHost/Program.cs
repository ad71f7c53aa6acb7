// Stand-in for the Outlook program: loads an Outlook add-in (a class deriving from OutlookAddInBase) from the
// assembly named on the command line, starts it as Office does and shows its ribbons, task panes and items in
// WinForms windows over the in-memory Outlook model of stubs/Office.
//   OutlookHost.exe <add-in.dll> [--data DIR]   runs the add-in; DIR holds Storage.xml and Outbox/
//   OutlookHost.exe --show FILE                 shows a text file read-only (the notepad stand-in)
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Outlook;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            if (args.Length == 2 && args[0] == "--show") return ShowText(args[1]);
            if (args.Length == 0 || args[0].StartsWith("--"))
            {
                Console.Error.WriteLine("usage: OutlookHost.exe <add-in.dll> [--data DIR] | --show FILE");
                return 2;
            }

            var addInPath = Path.GetFullPath(args[0]);
            // As Office does, the add-in runs in its own application domain, based in its folder and with its own .config file.
            if (AppDomain.CurrentDomain.IsDefaultAppDomain())
            {
                var setup = new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(addInPath), ConfigurationFile = addInPath + ".config" };
                return AppDomain.CreateDomain("AddIn", null, setup).ExecuteAssembly(typeof(Program).Assembly.Location, args);
            }

            var dataIndex = Array.IndexOf(args, "--data");
            var dataFolder = dataIndex > 0 && dataIndex + 1 < args.Length
                ? Path.GetFullPath(args[dataIndex + 1])
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OutlookHost");

            var application = new Outlook.Application(dataFolder);
            var taskPanes = new CustomTaskPaneCollection(application);
            var addInType = System.Reflection.Assembly.LoadFrom(addInPath).GetTypes()
                .First(t => t.IsSubclassOf(typeof(OutlookAddInBase)) && !t.IsAbstract);
            var addIn = (OutlookAddInBase)Activator.CreateInstance(addInType);
            addIn.Initialize(application, taskPanes);

            var explorer = new ExplorerWindow(application, taskPanes);
            Application.ThreadException += (s, e) => explorer.Report(e.Exception);
            // An add-in whose start fails stays loaded without its ribbon, and the failure is shown.
            if (explorer.Guard(addIn.OnStartup)) explorer.Guard(() => explorer.SetRibbon(addIn.GetRibbonExtensibility()));
            explorer.FormClosed += (s, e) => explorer.Guard(addIn.OnShutdown);
            Application.Run(explorer);
            return 0;
        }

        private static int ShowText(string file)
        {
            if (!File.Exists(file))
            {
                MessageBox.Show($"Cannot find the file {file}.", "Editor");
                return 1;
            }
            // A list of lines: Mono's text box takes minutes to show a long log.
            var box = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true, IntegralHeight = false };
            box.Items.AddRange(File.ReadAllLines(file));
            var form = new Form { Text = Path.GetFileName(file) + " - Editor", Width = 800, Height = 600 };
            form.Controls.Add(box);
            Application.Run(form);
            return 0;
        }
    }
}
