/*
 * A plain data holder of three settable strings describing a start object's profile and bindings.
 */
namespace Raltevio.Processor.TechmanRobot.Default.PostProcessor
{
    public class StartObjectNode
    {
        public string ProfileName { get; set; }
        public string BindingSpace { get; set; }
        public string BindingBase { get; set; }
    }
}
