// Stand-in for the host program's start: loads the package beside it, plugs it on a scene, runs the processors, prints what happens.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Raltevio.Behavior;
using Raltevio.Bootstrap.Option;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Operation;
using Raltevio.Rise.BaseClasses.Setup;
using Raltevio.Rise.ProcessorPackage;
using Raltevio.Wpf.ViewModels.Form;

namespace Raltevio.Host
{
    /// <summary>The host's root behavior: holds the option list and the settings files, prints the package's messages.</summary>
    public partial class HostBehavior : Behavior.Behavior
    {
        public List<OptionDescription> OptionList { get; } = new List<OptionDescription>();
        public List<ApplicationSettingsBase> SettingFiles { get; } = new List<ApplicationSettingsBase>();
        public List<string> Messages { get; } = new List<string>();

        public HostBehavior() { Set("optionList", OptionList); }

        [MessageHandler("REGISTER_SETTING_FILE")]
        private void RegisterSettingFile(Behavior.Behavior source, object settings) => SettingFiles.Add((ApplicationSettingsBase)settings);

        [MessageHandler("DISPLAY_MESSAGE")]
        private void DisplayMessage(Behavior.Behavior source, object text) => Print("message", text);

        [MessageHandler("DISPLAY_STICKY_MESSAGE")]
        private void DisplayStickyMessage(Behavior.Behavior source, object text) => Print("sticky message", text);

        private void Print(string kind, object text)
        {
            Messages.Add(text?.ToString());
            Console.WriteLine($"[{kind}] {text}");
        }
    }

    public partial class StartResult
    {
        public Scene Scene { get; set; }
        public ProcessorPackageBehavior Package { get; set; }
        public HostBehavior Host { get; set; }
        public List<string> Files { get; } = new List<string>();
    }

    public static partial class Start
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: Host.exe SCENE.xml");
                return 2;
            }
            Run(args[0]);
            return 0;
        }

        public static StartResult Run(string scenePath)
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var assembly = Assembly.Load(AssemblyName.GetAssemblyName(Path.Combine(folder, "Raltevio.Processor.dll")));
            var packageType = assembly.GetTypes().First(t => typeof(ProcessorPackageBehavior).IsAssignableFrom(t) && !t.IsAbstract);

            ExternalMenuManager.Reset();
            var scene = Scene.Load(scenePath);
            var host = new HostBehavior();
            // The host's own shared-files settings, afresh for each scene, which may set them.
            Rise.SharedFilesSettings.Default.Reload();
            host.SettingFiles.Add(Rise.SharedFilesSettings.Default);
            var package = (ProcessorPackageBehavior)Activator.CreateInstance(packageType);
            package.OperationCbtRoot = scene.Root;
            package.SceneCbtRoot = scene.Root;
            package.RobotFormatter = scene.RobotFormatter;
            var result = new StartResult { Scene = scene, Package = package, Host = host };

            Console.WriteLine($"scene {Path.GetFileName(scenePath)}: brand {scene.RobotFormatter.Brand} {scene.RobotFormatter.BrandSubType}");
            package.Plug(host);
            var registered = package.ProcessorPackage;
            Console.WriteLine($"delegates: pre {registered.PreProcessorDelegate != null}, main {registered.MainProcessorDelegate != null}, simulation {registered.SimulationProcessorDelegate != null}, post {registered.PostProcessorDelegate != null}");

            LoadMenus(scene, registered, folder);
            ApplyOptions(scene, host);

            var destination = host.SettingFiles.Select(s => s.Properties["DestinationFolder"] == null ? null : s["DestinationFolder"] as string).FirstOrDefault(d => d != null);
            var before = Snapshot(destination);
            foreach (var operation in scene.Operations)
            {
                var process = SetupManager.GetConfiguration(OperationManager.GetSetupNode(operation)).Process;
                registered.PreProcessorDelegate?.Invoke(operation);
                registered.MainProcessorDelegate(process, operation);
            }
            foreach (var operation in scene.Operations) PrintEvents(operation);
            if (scene.Programs.Count > 0) registered.PostProcessorDelegate(scene.Programs);

            // The files the post created or rewrote in the destination folder.
            result.Files.AddRange(Snapshot(destination).Where(f => !before.TryGetValue(f.Key, out var time) || time != f.Value).Select(f => f.Key).OrderBy(f => f, StringComparer.Ordinal));
            foreach (var file in result.Files) Console.WriteLine($"file written: {file}");
            return result;
        }

        static Dictionary<string, DateTime> Snapshot(string folder) =>
            string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder)
                ? new Dictionary<string, DateTime>()
                : Directory.GetFiles(folder, "*", SearchOption.AllDirectories).ToDictionary(f => f, File.GetLastWriteTimeUtc);

        static void LoadMenus(Scene scene, ProcessorPackageDefinition registered, string folder)
        {
            void Load(string name, Action<string> loaded)
            {
                var menu = ExternalMenuManager.LoadMenu(folder, name);
                if (menu == null) Console.WriteLine($"menu {name}: no menu file, not loaded");
                else loaded(menu.Id);
            }

            foreach (var name in registered.DeviceMenus)
            {
                Console.WriteLine($"device menu: {name}");
                Load(name, id => ExternalMenuManager.DeviceMenuIds.Add(id));
            }

            var processes = registered.Processes.Select(t => (Process)Activator.CreateInstance(t)).ToList();
            foreach (var process in processes) Console.WriteLine($"process: {process.Id} ({process.Name})");
            foreach (var setup in scene.Setups)
            {
                var xml = scene.Xml.Elements("Setup").First(s => (string)s.Attribute("name") == setup.Name);
                var id = (string)xml.Attribute("process") ?? "";
                // A process the package registered, else one of the host's own, with the menus the scene lists.
                var process = processes.FirstOrDefault(p => p.Id == id);
                if (process == null)
                {
                    process = new Process { Id = id, Name = id };
                    process.ProcessMenuFileNames.AddRange(((string)xml.Attribute("menus") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                }
                SetupManager.GetConfiguration(setup).Process = process;
                scene.PlaceEvents(setup, process);
                var ids = ExternalMenuManager.ProcessMenuIds[setup] = new HashSet<string>();
                foreach (var name in process.ProcessMenuFileNames) Load(name, menuId => ids.Add(menuId));
            }

            foreach (var type in registered.AuxiliaryMenus)
            {
                var menu = (AuxiliaryMenu)Activator.CreateInstance(type);
                // A value with several names prints by the first one declared; ToString may pick any of them.
                var application = menu.ApplicationType.GetType().GetFields().First(f => f.IsLiteral && Equals(f.GetValue(null), menu.ApplicationType)).Name;
                Console.WriteLine($"auxiliary menu: {menu.Name} for {application}");
                Load(menu.AuxiliaryMenuFileName, id =>
                {
                    if (!ExternalMenuManager.AuxiliaryMenuIds.ContainsKey(menu.ApplicationType)) ExternalMenuManager.AuxiliaryMenuIds[menu.ApplicationType] = new HashSet<string>();
                    ExternalMenuManager.AuxiliaryMenuIds[menu.ApplicationType].Add(id);
                });
            }

            foreach (var (node, name, values) in scene.MenuValues)
            {
                if (!ExternalMenuManager.Menus.TryGetValue(name, out var menu))
                {
                    Console.WriteLine($"menu {name}: not loaded, the values at {node.Name} are ignored");
                    continue;
                }
                foreach (var value in values)
                    ExternalMenuManager.SetUserValueForProcessor(node, menu.Fields.First(f => f.Name == value.Key).Guid, value.Value);
            }
        }

        static void ApplyOptions(Scene scene, HostBehavior host)
        {
            var options = scene.Xml.Element("Options");
            foreach (var description in host.OptionList)
            {
                FormItemViewModel item;
                try
                {
                    item = description.GetFormItemViewModel();
                }
                catch (Exception)
                {
                    // The editor's file picker builds a WPF dialog, which cannot open here.
                    Console.WriteLine($"option {description.Category}/{description.SubCategory}: needs WPF, left alone");
                    continue;
                }
                Console.WriteLine($"option {description.Category}/{description.SubCategory}/{item.Name}");
                var value = (string)options?.Elements("Option").FirstOrDefault(o => (string)o.Attribute("name") == item.Name)?.Attribute("value");
                if (value == null) continue;
                if (item is StringTextBoxFormItemViewModel text) text.Callback(value);
                else if (item is CheckBoxFormItemViewModel check) check.Callback(bool.Parse(value));
            }
            foreach (var setting in options?.Elements("Setting") ?? Enumerable.Empty<XElement>())
                foreach (var file in host.SettingFiles.Where(f => f.Properties[(string)setting.Attribute("name")] != null))
                {
                    var name = (string)setting.Attribute("name");
                    file[name] = Convert.ChangeType((string)setting.Attribute("value"), file.Properties[name].PropertyType);
                }
            if (options != null) host.Broadcast("OPTIONS_CHANGED");
        }

        static void PrintEvents(CbtNode operation)
        {
            var i = 0;
            foreach (var point in OperationManager.GetPathEngine(operation).Points)
            {
                i++;
                if (point.EventListBefore.Count + point.EventListInline.Count + point.EventListAfter.Count == 0) continue;
                string List(IEnumerable<Rise.Event.Event> events) => string.Join(" ", events.Select(e => $"{e.GetType().Name}({e})"));
                Console.WriteLine($"{operation.Name} point {i}: before [{List(point.EventListBefore)}] inline [{List(point.EventListInline)}] after [{List(point.EventListAfter)}]");
            }
        }
    }
}
