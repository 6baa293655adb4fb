/*
 * Connects a processor package to its host. OnPlug installs the four processor delegates and
 * registers device menus, processes and auxiliary menus chosen from the formatter's brand and
 * sub-type. Each Run method first takes a processor type from the PackageProcess; failing that, it
 * maps the brand to a class name and searches this assembly's types. It then creates the processor
 * with Activator, gives it the operation and scene roots, the formatter and this behavior, and
 * runs it. Post-processing also settles an output folder, asking the user when needed, optionally
 * exports path files and can open the main output in an editor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using Raltevio.Behavior;
using Raltevio.ComponentBasedTree;
using Raltevio.Processor.Common.Default.MainProcessor;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.Processor.Common.Default.PreProcessor;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.ProcessorPackage;
using Raltevio.Wpf.Controls;
using Raltevio.Processor.Common.Default.Processes;
using Raltevio.Processor.Common.Default.Processes.IBrandProcess;
using Ookii.Dialogs.Wpf;

namespace Raltevio.Processor.MyProcessorPackage
{
    /// <summary>
    /// The OnPlug override is the entry point: until it runs, the package has no delegates leading
    /// to the Run methods below.
    /// </summary>
    public class MyProcessorPackageBehavior : ProcessorPackageBehavior
    {
        /// <summary>
        /// Runs the main processor for one operation node. If neither the process nor the brand
        /// lookup yields a type, it falls back to a plain MainProcessor, so an unknown brand never
        /// stops main processing here, unlike in PostProcessOneProgram.
        /// </summary>
        public void RunMainProcessor(Rise.ProcessorPackage.Process process, CbtNode operationNode)
        {
            Type mainProcessorType = null;
            var set = process as PackageProcess;
            // A PackageProcess that names its own MainProcessorType skips the brand lookup
            // entirely; any other process, including null, drops to the search because `as` yields
            // null.
            if (set != null && set.MainProcessorType != null) mainProcessorType = set.MainProcessorType;
            else
            {
                var thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                // Candidates are all types in this assembly assignable to MainProcessor, including
                // MainProcessor itself; the query is lazy and is only scanned at the
                // SingleOrDefault below.
                var types = thisExe.GetTypes().Where(p => typeof(MainProcessor).IsAssignableFrom(p));
                string mainProcessorBrandType = string.Empty;
                // The sub-type check comes before the brand switch, so this sub-type wins whatever
                // the brand is; ?. makes a null sub-type compare unequal instead of throwing.
                if (RobotFormatter.BrandSubType?.ToUpper() == "SIEMENS SINUMERIK")
                {
                    mainProcessorBrandType = "MainProcessorSiemensSinumerik";
                }
                else
                {
                    // Brand is upper-cased so its stored letter case does not matter, but it has
                    // no null guard: a null Brand throws NullReferenceException here, while a null
                    // BrandSubType does not.
                    switch (RobotFormatter.Brand.ToUpper())
                    {
                        case "ABB":
                            mainProcessorBrandType = "MainProcessorAbb";
                            break;
                        case "CLOOS":
                            mainProcessorBrandType = "MainProcessorCloos";
                            break;
                        case "CRP":
                            mainProcessorBrandType = "MainProcessorCrp";
                            break;
                        case "FANUC":
                            mainProcessorBrandType = "MainProcessorFanuc";
                            break;
                        case "HANWHA":
                            mainProcessorBrandType = "MainProcessorHanwha";
                            break;
                        case "HIWIN":
                            mainProcessorBrandType = "MainProcessorHiwin";
                            break;
                        case "IGM":
                            mainProcessorBrandType = "MainProcessorIgm";
                            break;
                        case "KAWASAKI":
                            mainProcessorBrandType = "MainProcessorKawasaki";
                            break;
                        // This brand has three outcomes: two sub-types map to their own classes,
                        // and any other sub-type, including null, gets the brand's default class.
                        case "KUKA":
                            if(RobotFormatter.BrandSubType?.ToUpper() == "KUKA INLINE") mainProcessorBrandType = "MainProcessorKukaInline";
                            else if (RobotFormatter.BrandSubType?.ToUpper() == "SINSUN") mainProcessorBrandType = "MainProcessorSinsun";
                            else mainProcessorBrandType = "MainProcessorKuka";
                            break;
                        case "MOTOMAN":
                            mainProcessorBrandType = "MainProcessorMotoman";
                            break;
                        case "NACHI":
                            mainProcessorBrandType = "MainProcessorNachi";
                            break;
                        case "OTC DAIHEN":
                            mainProcessorBrandType = "MainProcessorOtcDaihen";
                            break;
                        case "STAUBLI":
                            mainProcessorBrandType = "MainProcessorStaubli";
                            break;
                        case "TECHMAN":
                            mainProcessorBrandType = "MainProcessorTechmanRobot";
                            break;
                        case "UNIVERSAL ROBOTS":
                            mainProcessorBrandType = "MainProcessorUniversalRobots";
                            break;
                    }
                }
                // SingleOrDefault returns null when no candidate has the chosen simple name, which
                // leads to the base MainProcessor below. It throws if two candidates in different
                // namespaces share that name, since Name ignores the namespace.
                mainProcessorType = types.SingleOrDefault(x => x.Name == mainProcessorBrandType);
            }

            MainProcessor mainProcessor;
            // A type taken from the process must derive from MainProcessor and have a public
            // parameterless constructor; otherwise CreateInstance or the cast throws.
            if (mainProcessorType != null)
            {
                mainProcessor = (MainProcessor)Activator.CreateInstance(mainProcessorType);
            }
            else
            {
                mainProcessor = new MainProcessor();
            }
            // Run receives only the node, so these four properties must be set before it is
            // called; the post- and preprocessors are wired the same way.
            mainProcessor.OperationCbtRoot = OperationCbtRoot;
            mainProcessor.SceneCbtRoot = SceneCbtRoot;
            mainProcessor.RobotFormatter = RobotFormatter;
            mainProcessor.ProcessorPackageBehavior = this;
            mainProcessor.Run(operationNode);
        }

        /// <summary>
        /// Validates the collection once, then post-processes each program in order. A null
        /// argument throws ArgumentNullException and an empty one throws ArgumentException, so
        /// callers never get a silent no-op.
        /// </summary>
        public void RunPostProcessor(IEnumerable<CbtNode> programNodes)
        {
            if (programNodes == null) throw new ArgumentNullException("programNodes");
            // Reuses the sequence when it is already a list; otherwise it materializes it once, so
            // Any and the loop don't enumerate a lazy source twice.
            var actualProgramNodes = programNodes as IList<CbtNode> ?? programNodes.ToList();
            if (!actualProgramNodes.Any()) throw new ArgumentException("programNodes");
            foreach (var programNode in actualProgramNodes) PostProcessOneProgram(programNode);
        }

        /// <summary>
        /// When set, this folder replaces the settings and dialog logic in PostProcessOneProgram;
        /// the default, null, means the folder comes from settings or from the user.
        /// </summary>
        internal DirectoryInfo ForcedPostProcessorDestinationDirectory { get; set; } = null;

        /// <summary>
        /// Runs one program through its post-processor. It returns early without output for a
        /// program with no operations, a cancelled folder dialog or a brand with no post-processor,
        /// and the caller's loop then moves on to the next program.
        /// </summary>
        internal void PostProcessOneProgram(CbtNode programNode)
        {
            var operationNodes = ProgramManager.GetOperationNodes(programNode);
            var programName = ProgramManager.GetProgramName(programNode);

            // A null or empty operation list returns before any dialog or folder creation, so such
            // a program produces nothing.
            if (operationNodes == null || !operationNodes.Any()) return;
            // Only the first operation's node is used to set the layer, even when the program has
            // several operations.
            SceneManager.SetLayer(operationNodes.First(), SceneCbtRoot);

            var postProcessorDestinationDirectory = ForcedPostProcessorDestinationDirectory;
            bool invalidDir = false;
            // Loops until a DirectoryInfo is built. With the ask setting off, the stored folder is
            // tried directly, and the dialog appears only on a later pass after a failure sets
            // invalidDir.
            while (postProcessorDestinationDirectory == null)
            {
                // The single | evaluates both flags; for bools the result is the same as ||.
                if (Properties.Settings.Default.AlwaysAskOutputDestination | invalidDir)
                {
                    var dlg = new VistaFolderBrowserDialog
                    {
                        Description = "Select destination folder",
                        UseDescriptionForTitle = true // This applies to the Vista style dialog only, not the old dialog.
                    };
                    // The dialog starts at the stored folder only if it still exists; otherwise it
                    // opens at its own default location.
                    if (Directory.Exists(Properties.Settings.Default.DestinationFolder))
                    {
                        // FullName turns a relative stored path into an absolute one before it is
                        // handed to the dialog.
                        dlg.SelectedPath = new DirectoryInfo(Properties.Settings.Default.DestinationFolder).FullName;
                    }
                    // ShowDialog returns bool?, so both false and null count as cancel; only this
                    // program is skipped, and RunPostProcessor continues with the next one.
                    if (dlg.ShowDialog() != true)
                    {
                        Broadcast("DISPLAY_MESSAGE", "Posting canceled");
                        return;
                    }
                    // The chosen path is written back to the settings, so the try below and later
                    // programs in the same run use it without asking again, unless the ask setting
                    // is on.
                    Properties.Settings.Default.DestinationFolder = dlg.SelectedPath;
                }

                try
                {
                    // The DirectoryInfo constructor throws for a null or malformed path; the catch
                    // reports it and sets invalidDir so the next pass forces the dialog.
                    postProcessorDestinationDirectory = new DirectoryInfo(Properties.Settings.Default.DestinationFolder);
                }
                catch
                {
                    Broadcast("DISPLAY_MESSAGE", "Invalid destination folder");
                    invalidDir = true;
                }
            }

            // Create does nothing if the folder already exists, so an existing folder is reused
            // and files are written into it.
            postProcessorDestinationDirectory.Create();
            var outputDirectory = postProcessorDestinationDirectory.FullName;

            var setupNode = ProgramManager.GetSetupNode(programNode);
            var setupConfiguration = SetupManager.GetConfiguration(setupNode);
            // The post-processor follows the program's setup process rather than the process given
            // to RunMainProcessor, so each program can pick its own post-processor.
            var process = setupConfiguration.Process;
            var packagedProcess = process as PackageProcess;
            Type mainPostProcessorType = null;

            // As in RunMainProcessor, a PackageProcess that names a type skips the brand lookup.
            // For example, the packaged process whose constructor sets PostProcessorType goes
            // straight to instantiation.
            if (packagedProcess != null && packagedProcess.PostProcessorType != null)
            {
                mainPostProcessorType = packagedProcess.PostProcessorType;
            }
            else
            {
                string postProcessorBrandType = string.Empty;
                if (RobotFormatter.BrandSubType?.ToUpper() == "SIEMENS SINUMERIK")
                {
                    postProcessorBrandType = "PostProcessorSiemensSinumerik";
                }
                else
                {
                    // This switch covers more brands than the main-processor one. Three brands
                    // that appear only here get a brand-specific post-processor, while their main
                    // processing falls back to the base MainProcessor.
                    switch (RobotFormatter.Brand.ToUpper())
                    {
                        case "ABB":
                            postProcessorBrandType = "PostProcessorAbb";
                            break;
                        case "CLOOS":
                            postProcessorBrandType = "PostProcessorCloos";
                            break;
                        case "CRP":
                            postProcessorBrandType = "PostProcessorCrp";
                            break;
                        case "DENSO":
                            postProcessorBrandType = "PostProcessorDenso";
                            break;
                        case "FANUC":
                            postProcessorBrandType = "PostProcessorFanuc";
                            break;
                        case "HANWHA":
                            postProcessorBrandType = "PostProcessorHanwha";
                            break;
                        case "HIWIN":
                            postProcessorBrandType = "PostProcessorHiwin";
                            break;
                        case "IGM":
                            postProcessorBrandType = "PostProcessorIgm";
                            break;
                        case "KAWASAKI":
                            postProcessorBrandType = "PostProcessorKawasaki";
                            break;
                        case "KUKA":
                            if (RobotFormatter.BrandSubType?.ToUpper() == "KUKA INLINE") postProcessorBrandType = "PostProcessorKukaInline";
                            else if (RobotFormatter.BrandSubType?.ToUpper() == "SINSUN") postProcessorBrandType = "PostProcessorSinsun";
                            else postProcessorBrandType = "PostProcessorKuka";
                            break;
                        case "MOTOMAN":
                            postProcessorBrandType = "PostProcessorMotoman";
                            break;
                        case "NACHI":
                            postProcessorBrandType = "PostProcessorNachi";
                            break;
                        case "OTC DAIHEN":
                            postProcessorBrandType = "PostProcessorOtcDaihen";
                            break;
                        case "PANASONIC":
                            postProcessorBrandType = "PostProcessorPanasonic";
                            break;
                        case "STAUBLI":
                            postProcessorBrandType = "PostProcessorStaubli";
                            // The default is assigned first and then replaced when the sub-type
                            // matches. The comparison is case-insensitive here but exact in
                            // OnPlug, so a sub-type in other letter case gets this post-processor
                            // but the brand's default processes and menus.
                            if (RobotFormatter.BrandSubType?.ToUpper() == "STEP") postProcessorBrandType = "PostProcessorStep";
                            break;
                        case "TECHMAN":
                            postProcessorBrandType = "PostProcessorTechmanRobot";
                            break;
                        case "TOSHIBA":
                            postProcessorBrandType = "PostProcessorToshiba";
                            break;
                        case "UNIVERSAL ROBOTS":
                            postProcessorBrandType = "PostProcessorUniversalRobots";
                            break;
                    }
                }
                var thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                // Unlike the main-processor path, there is no base fallback: a name with no
                // matching PostProcessor type leaves the type null.
                var types = thisExe.GetTypes().Where(p => typeof(PostProcessor).IsAssignableFrom(p));
                mainPostProcessorType = types.SingleOrDefault(x => x.Name == postProcessorBrandType);
            }

            // A missing type reports the message and skips this program without writing output,
            // even though the folder above was already created.
            if (mainPostProcessorType == null)
            {
                Broadcast("DISPLAY_MESSAGE", "The code generation for this brand is not supported by the processor package currently loaded.");
                return;
            }

            // A type supplied by the process must derive from PostProcessor and have a public
            // parameterless constructor, or this line throws.
            var mainPostProcessor = (PostProcessor)Activator.CreateInstance(mainPostProcessorType);
            mainPostProcessor.OperationCbtRoot = OperationCbtRoot;
            mainPostProcessor.SceneCbtRoot = SceneCbtRoot;
            mainPostProcessor.RobotFormatter = RobotFormatter;
            mainPostProcessor.ProcessorPackageBehavior = this;
            // Unlike the main and preprocessors, the post-processor also receives the resolved
            // output folder.
            mainPostProcessor.ProgramFolderPath = outputDirectory;

            mainPostProcessor.Run(programNode);

            // Path export runs after Run, whether or not IsPostProcessingCompleted is set.
            if (Properties.Settings.Default.OutputPathX)
            {
                // i numbers both the file name and the exported index. For example, a program
                // named P with two operations yields P0.pathx with index 0 and P1.pathx with index
                // 1.
                int i = 0;
                foreach (var operationNode in operationNodes)
                {
                    PathImporter.ExportPath(Path.Combine(outputDirectory, programName + i + ".pathx"), i, Device.Path.Types.PathType.Event, OperationManager.GetPathEngine(operationNode));
                    i++;
                }
            }

            // The editor is considered only when the post-processor reports completion and names a
            // main file. For example, folder C:\Out, RelativePath Job, FileName Main and
            // FileExtension .txt give C:\Out\Job\Main.txt.
            if (mainPostProcessor.IsPostProcessingCompleted && mainPostProcessor.MainPostFile != null)
            {
                var mainPostFilePath = Path.Combine(outputDirectory, mainPostProcessor.MainPostFile.RelativePath, mainPostProcessor.MainPostFile.FileName + mainPostProcessor.MainPostFile.FileExtension);
                if (Properties.Settings.Default.OpenEditor && File.Exists(mainPostFilePath))
                {
                    // Any failure to start the editor, such as an empty or wrong application
                    // setting, shows a message instead of propagating; the generated files stay in
                    // place.
                    try
                    {
                        ProcessStartInfo startInfo = new ProcessStartInfo
                        {
                            FileName = Properties.Settings.Default.EditorApplication,
                            Arguments = "\"" + Path.Combine(mainPostFilePath) + "\""
                        };
                        System.Diagnostics.Process.Start(startInfo);
                    }
                    catch
                    {
                        MessageWindow.Show("Couldn't open " + Properties.Settings.Default.EditorApplication, ProcessorResources.MyProcessorPackage_Okay, false);
                    }
                }
            }
        }

        /// <summary>
        /// Runs a preprocessor only when the operation's setup process is a PackageProcess that
        /// names one. There is no brand lookup, so any other operation passes through untouched.
        /// </summary>
        public void RunPreProcessor(CbtNode operationNode)
        {
            Type mainPreProcessorType = null;
            // If GetConfiguration returns null, reading Process throws NullReferenceException
            // before any type check.
            var operationNodeProcess = SetupManager.GetConfiguration(OperationManager.GetSetupNode(operationNode)).Process;
            var packagedProcess = operationNodeProcess as PackageProcess;

            if (packagedProcess != null && packagedProcess.PreProcessorType != null) mainPreProcessorType = packagedProcess.PreProcessorType;

            if (mainPreProcessorType != null)
            {
                var preProcessor = (PreProcessor)Activator.CreateInstance(mainPreProcessorType);
                preProcessor.OperationCbtRoot = OperationCbtRoot;
                preProcessor.SceneCbtRoot = SceneCbtRoot;
                preProcessor.RobotFormatter = RobotFormatter;
                preProcessor.ProcessorPackageBehavior = this;
                preProcessor.Run(operationNode);
            }
        }

        /// <summary>
        /// Runs when the behavior is plugged in. It attaches the options behavior, then points the
        /// package's four processor delegates at this object's methods. Finally, it registers the
        /// device menus for the brand and adds the processes and auxiliary menus that implement the
        /// brand's marker interface.
        /// </summary>
        protected override void OnPlug()
        {
            new ProcessorOptionsBehavior().Plug(this);

            // These assignments are the package's only route into the Run methods; the simulation
            // delegate points at an empty method.
            ProcessorPackage.PreProcessorDelegate = RunPreProcessor;
            ProcessorPackage.MainProcessorDelegate = RunMainProcessor;
            ProcessorPackage.SimulationProcessorDelegate = RunSimulationProcessor;
            ProcessorPackage.PostProcessorDelegate = RunPostProcessor;

            var thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            // Both queries are lazy and are scanned only if a brand interface is chosen below.
            var allProcesses = thisExe.GetTypes().Where(p => typeof(Rise.ProcessorPackage.Process).IsAssignableFrom(p));
            var allAuxiliaryMenus = thisExe.GetTypes().Where(p => typeof(AuxiliaryMenu).IsAssignableFrom(p));

            //Add all the brand's processes and auxiliary menus
            Type iBrandProcessType = null;
            // As in the Run methods, this sub-type outranks the brand switch.
            if (RobotFormatter.BrandSubType?.ToUpper() == "SIEMENS SINUMERIK")
            {
                ProcessorPackage.AddDeviceMenu("SiemensSinumerikProcessorSwitches");
                iBrandProcessType = typeof(ISiemensSinumerikProcess);
            }
            else
            {
                switch (RobotFormatter.Brand.ToUpper())
                {
                    case "ABB":
                        ProcessorPackage.AddDeviceMenu("AbbProcessorSwitches");
                        ProcessorPackage.AddDeviceMenu("AbbMotionSettings");
                        iBrandProcessType = typeof(IAbbProcess);
                        break;
                    case "FANUC":
                        ProcessorPackage.AddDeviceMenu("FanucProcessorSwitches");
                        ProcessorPackage.AddDeviceMenu("FanucMotionSettings");
                        iBrandProcessType = typeof(IFanucProcess);
                        // Sub-types here are compared exactly, in a bare or a type="..." spelling,
                        // and each match adds menus and swaps the interface. The Run switches
                        // ignore these sub-types, so unless a registered process names its own
                        // processor types, this brand's main and post-processors are still used.
                        if (RobotFormatter.BrandSubType == "type=\"Hiwin\"" || RobotFormatter.BrandSubType == "Hiwin")
                        {
                            ProcessorPackage.AddDeviceMenu("HiwinMotionSettings");
                            iBrandProcessType = typeof(IHiwinProcess);
                        }
                        else if (RobotFormatter.BrandSubType == "type=\"Hanwha\"" || RobotFormatter.BrandSubType == "Hanwha")
                        {
                            ProcessorPackage.AddDeviceMenu("HanwhaMotionSettings");
                            iBrandProcessType = typeof(IHanwhaProcess);
                        }
                        else if (RobotFormatter.BrandSubType == "type=\"Techman Robot\"" || RobotFormatter.BrandSubType == "Techman Robot")
                        {
                            ProcessorPackage.AddDeviceMenu("TechmanRobotProcessorSwitches");
                            ProcessorPackage.AddDeviceMenu("TechmanRobotMotionSettings");
                            iBrandProcessType = typeof(ITechmanRobotProcess);
                        }
                        break;
                    case "HANWHA":
                        ProcessorPackage.AddDeviceMenu("HanwhaMotionSettings");
                        iBrandProcessType = typeof(IHanwhaProcess);
                        break;
                    case "HIWIN":
                        ProcessorPackage.AddDeviceMenu("HiwinMotionSettings");
                        iBrandProcessType = typeof(IHiwinProcess);
                        break;
                    case "KAWASAKI":
                        ProcessorPackage.AddDeviceMenu("KawasakiProcessorSwitches");
                        ProcessorPackage.AddDeviceMenu("KawasakiMotionSettings");
                        iBrandProcessType = typeof(IKawasakiProcess);
                        // A matching sub-type adds two more menus and replaces the interface,
                        // leaving four device menus in total.
                        if (RobotFormatter.BrandSubType == "type=\"Igm\"" || RobotFormatter.BrandSubType == "Igm")
                        {
                            ProcessorPackage.AddDeviceMenu("IgmProcessorSwitches");
                            ProcessorPackage.AddDeviceMenu("IgmMotionSettings");
                            iBrandProcessType = typeof(IIgmProcess);
                        }
                        break;
                    case "IGM":
                        ProcessorPackage.AddDeviceMenu("IgmProcessorSwitches");
                        ProcessorPackage.AddDeviceMenu("IgmMotionSettings");
                        iBrandProcessType = typeof(IIgmProcess);
                        break;
                    case "KUKA":
                        // Sub-types are upper-cased here, as in the Run methods, so all three
                        // lookups agree on which branch applies.
                        if(RobotFormatter.BrandSubType?.ToUpper() == "KUKA INLINE")
                        {
                            ProcessorPackage.AddDeviceMenu("KukaInlineProcessorSwitches");
                            ProcessorPackage.AddDeviceMenu("KukaInlineMotionSettings");
                            iBrandProcessType = typeof(IKukaInlineProcess);
                        }
                        else if(RobotFormatter.BrandSubType?.ToUpper() == "SINSUN")
                        {
                            ProcessorPackage.AddDeviceMenu("SinsunMotionSettings");
                            iBrandProcessType = typeof(ISinsunProcess);
                        }
                        else
                        {
                            ProcessorPackage.AddDeviceMenu("KukaProcessorSwitches");
                            ProcessorPackage.AddDeviceMenu("KukaMotionSettings");
                            iBrandProcessType = typeof(IKukaProcess);
                        }
                        break;
                    case "MOTOMAN":
                        ProcessorPackage.AddDeviceMenu("MotomanProcessorSwitches");
                        ProcessorPackage.AddDeviceMenu("MotomanMotionSettings");
                        iBrandProcessType = typeof(IMotomanProcess);
                        break;
                    case "STAUBLI":
                        // The exact comparison here differs from the upper-cased one in
                        // PostProcessOneProgram. A sub-type in other letter case therefore gets
                        // this brand's default menus and processes but the sub-type's
                        // post-processor.
                        if (RobotFormatter.BrandSubType == "type=\"Step\"" || RobotFormatter.BrandSubType == "Step")
                        {
                            ProcessorPackage.AddDeviceMenu("StepMotionSettings");
                            iBrandProcessType = typeof(IStepProcess);
                        }
                        else
                        {
                            ProcessorPackage.AddDeviceMenu("StaubliProcessorSwitches");
                            ProcessorPackage.AddDeviceMenu("StaubliMotionSettings");
                            iBrandProcessType = typeof(IStaubliProcess);
                        }
                        break;
                    case "CLOOS":
                        ProcessorPackage.AddDeviceMenu("CloosProcessorSwitches");
                        ProcessorPackage.AddDeviceMenu("CloosMotionSettings");
                        iBrandProcessType = typeof(ICloosProcess);
                        break;
                    case "CRP":
                        ProcessorPackage.AddDeviceMenu("CrpMotionSettings");
                        iBrandProcessType = typeof(ICrpRobotsProcess);
                        break;
                    case "TECHMAN":
                        ProcessorPackage.AddDeviceMenu("TechmanRobotProcessorSwitches");
                        ProcessorPackage.AddDeviceMenu("TechmanRobotMotionSettings");
                        iBrandProcessType = typeof(ITechmanRobotProcess);
                        break;
                    case "UNIVERSAL ROBOTS":
                        ProcessorPackage.AddDeviceMenu("UniversalRobotsMotionSettings");
                        iBrandProcessType = typeof(IUniversalRobotsProcess);
                        break;
                    case "OTC DAIHEN":
                        ProcessorPackage.AddDeviceMenu("SlimProcessorSwitches");
                        ProcessorPackage.AddDeviceMenu("SlimMotionSettings");
                        iBrandProcessType = typeof(IOtcDaihenProcess);
                        break;
                    case "PANASONIC":
                        ProcessorPackage.AddDeviceMenu("PanasonicProcessorSwitches");
                        iBrandProcessType = typeof(IPanasonicProcess);
                        break;
                    case "NACHI":
                        // This brand uses the same two device menus as the previous case but
                        // registers a different process interface.
                        ProcessorPackage.AddDeviceMenu("SlimProcessorSwitches");
                        ProcessorPackage.AddDeviceMenu("SlimMotionSettings");
                        iBrandProcessType = typeof(INachiProcess);
                        break;
                    case "DENSO":
                        ProcessorPackage.AddDeviceMenu("DensoMotionSettings");
                        ProcessorPackage.AddDeviceMenu("DensoProcessorSwitches");
                        iBrandProcessType = typeof(IDensoProcess);
                        break;
                    // This brand registers no device menus, only its processes.
                    case "TOSHIBA":
                        iBrandProcessType = typeof(IToshibaProcess);
                        break;
                }
            }

            // Brands with no case here register no processes or auxiliary menus.
            if (iBrandProcessType != null)
            {
                // Processes are added in FullName order, so the registration order does not depend
                // on the order in which reflection returns types.
                var brandProcessTypes = allProcesses.Where(p => iBrandProcessType.IsAssignableFrom(p)).OrderBy(x => x.FullName);
                foreach (var brandProcessType in brandProcessTypes) ProcessorPackage.AddProcess(brandProcessType);
                // Auxiliary menus are matched by the same interface but added in reflection order,
                // without sorting.
                var brandAuxiliaryMenus = allAuxiliaryMenus.Where(p => iBrandProcessType.IsAssignableFrom(p));
                foreach (var auxilliaryMenuType in brandAuxiliaryMenus) ProcessorPackage.AddAuxiliaryMenu(auxilliaryMenuType);
            }
        }
        /// <summary>
        /// The body is empty, so the simulation delegate set in OnPlug does nothing for any
        /// operation.
        /// </summary>
        public void RunSimulationProcessor(CbtNode operation)
        {

        }

        /// <summary>
        /// Being static, the dictionary is created once and shared by every instance of this
        /// behavior, with entries keyed by node.
        /// </summary>
        public static Dictionary<CbtNode, object> CachedTouchSensingData { get; set; } = new Dictionary<CbtNode, object>();
    }
}
