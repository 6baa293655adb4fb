// Both forms the code writes resolve: "using ...Processes.IBrandProcess;" names the namespace,
// and "IBrandProcess.IXxxProcess" goes through this alias.
global using IBrandProcess = Raltevio.Processor.Common.Default.Processes.IBrandProcess;

namespace Raltevio.Processor.Common.Default.Processes.IBrandProcess
{
    // Brand markers: OnPlug registers the processes and auxiliary menus that carry the robot's brand marker.
    public interface IAbbProcess { }
    public interface ICloosProcess { }
    public interface ICrpRobotsProcess { }
    public interface IDensoProcess { }
    public interface IFanucProcess { }
    public interface IHanwhaProcess { }
    public interface IHiwinProcess { }
    public interface IIgmProcess { }
    public interface IKawasakiProcess { }
    public interface IKukaInlineProcess { }
    public interface IKukaProcess { }
    public interface IMotomanProcess { }
    public interface INachiProcess { }
    public interface IOtcDaihenProcess { }
    public interface IPanasonicProcess { }
    public interface ISiemensSinumerikProcess { }
    public interface ISinsunProcess { }
    public interface IStaubliProcess { }
    public interface IStepProcess { }
    public interface ITechmanRobotProcess { }
    public interface IToshibaProcess { }
    public interface IUniversalRobotsProcess { }
}
