using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Raltevio.Processor.Properties;
using Raltevio.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Processor.Tests
{
    /// <summary>Runs a scene through the start's pipeline in a fresh folder and keeps what it printed.</summary>
    public class SceneRun
    {
        public StartResult Result { get; private set; }
        public string Output { get; private set; }
        public string Folder { get; private set; }

        public static SceneRun Run(string scene, Action<XElement> edit = null, string folder = null, string culture = "")
        {
            var xml = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scenes", scene));
            edit?.Invoke(xml);
            var run = new SceneRun { Folder = folder ?? Path.Combine(Path.GetTempPath(), "processor-tests", Guid.NewGuid().ToString("N")) };
            Directory.CreateDirectory(run.Folder);
            var path = Path.Combine(run.Folder, scene);
            xml.Save(path);
            // Each run starts from the settings' defaults, with '.' as the decimal mark unless a culture is named.
            Settings.Default.Reset();
            var machineCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            var console = Console.Out;
            var writer = new StringWriter();
            var directory = Environment.CurrentDirectory;
            try
            {
                Console.SetOut(writer);
                Environment.CurrentDirectory = run.Folder;
                run.Result = Start.Run(path);
            }
            finally
            {
                Environment.CurrentDirectory = directory;
                Thread.CurrentThread.CurrentCulture = machineCulture;
                Console.SetOut(console);
                run.Output = writer.ToString();
            }
            return run;
        }

        /// <summary>The lines of a file the run wrote in its output folder.</summary>
        public string[] FileLines(string name) => File.ReadAllLines(Path.Combine(Folder, "output", name));

        /// <summary>Sets an option of the scene by its caption.</summary>
        public static Action<XElement> Option(string caption, string value) => xml =>
        {
            var options = xml.Element("Options") ?? new XElement("Options");
            if (options.Parent == null) xml.AddFirst(options);
            options.Elements("Option").Where(o => (string)o.Attribute("name") == caption).Remove();
            options.Add(new XElement("Option", new XAttribute("name", caption), new XAttribute("value", value)));
        };
    }
}
