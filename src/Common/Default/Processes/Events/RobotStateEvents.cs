namespace Raltevio.Processor.Common.Default.Processes.Events
{
    /// <summary>
    /// An event that triggers a process of the robot, such as an arc.
    /// </summary>
    public interface ITriggerEvent
    {
    }

    /// <summary>
    /// An event that puts the robot's process in its on state.
    /// </summary>
    public interface IOnStateRobotEvent
    {
    }

    /// <summary>
    /// An event that puts the robot's process in its off state.
    /// </summary>
    public interface IOffStateRobotEvent
    {
    }

    /// <summary>
    /// The category of the material a process state deposits; Invalid where no material goes.
    /// </summary>
    public enum MaterialCategory
    {
        Invalid,
    }

    public static class MaterialCategoryExtensions
    {
        public static string GetDescription(this MaterialCategory materialCategory) => materialCategory.ToString();
    }
}
