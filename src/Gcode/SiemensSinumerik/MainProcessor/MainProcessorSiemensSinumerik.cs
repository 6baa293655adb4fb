/*
 * Subclasses the common default main processor without adding members, so all behaviour comes from
 * the base class.
 */
namespace Raltevio.Processor.Gcode.SiemensSinumerik.MainProcessor
{
    internal class MainProcessorSiemensSinumerik : Common.Default.MainProcessor.MainProcessor
    {

        /// <summary>
        /// Default constructor
        /// </summary>
        public MainProcessorSiemensSinumerik()
        {
        }
    }
}
