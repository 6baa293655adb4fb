/*
 * Subclasses the common MainProcessor, adding only a constructor that calls base.
 */
namespace Raltevio.Processor.Abb.Default.MainProcessor
{
    class MainProcessorAbb : Common.Default.MainProcessor.MainProcessor
    { 
        public MainProcessorAbb() : base()
        { }
    }    
}
