/*
 * Adds arc welding events to the first and last contact points of weld operations. The first
 * contact point gets WeldOn and, when weaving is on, WeaveOn. The last contact point first gets
 * the base edit, then WeaveOff when weaving is on, then WeldOff. Commands and the power supply
 * name come from the program node's process menu. Power supply and command file numbers come from
 * the operation's auxiliary menu.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.PathEngine;
using Raltevio.Processor.Slim.Default.MainProcessor;
using Raltevio.Processor.Slim.Welding.AuxiliaryMenus.SlimWelding;
using Raltevio.Processor.Slim.Welding.Events;
using Raltevio.Processor.Slim.Welding.ProcessMenus;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.Nachi.Welding.MainProcessor
{
    /// <summary>
    /// Process main class.
    /// </summary>
    internal class MainProcessorNachiWelding : MainProcessorSlim
    {
        #region Methods
        #region on event
        /// <summary>
        /// Edits the first point of contact.
        /// </summary>
        /// <param name="operation">the operation</param>
        /// <param name="point">the first contact point of a continuous path</param>
        /// <returns>returns the edited point.</returns>
        internal override PathNode EditFirstPointOfContact(CbtNode operation, PathNode point)
        {
            // Operations of any other application type pass through with the point unchanged.
            // Unlike the last-point edit, this method does not call the base implementation.
            ApplicationType applicationType = OperationManager.GetApplicationType(operation);
            if (applicationType == ApplicationType.WeldOperation)
            {
                // WeldOn and WeaveOn

                point = PointManager.AddEventToPathPoint(new WeldOn()
                {
                    WeldOnCommand = SlimWeldingProcessMenu.GetWeldOnCommand(ProgramNode),
                    PowerSupplyName = SlimWeldingProcessMenu.GetPowerSupplyName(ProgramNode),
                    ArcStartPowerSupplyNumber = SlimWeldingAuxiliaryMenu.GetArcStartPowerSupplyNumber(operation),
                    ArcStartCommandFileNumber = SlimWeldingAuxiliaryMenu.GetArcStartCommandFileNumber(operation)
                },
                EventIndex.AfterMotion, point, operation);

                // Weaving counts as on only for a status of exactly 1; any other value, such as 0
                // or 2, adds no WeaveOn.
                if (SlimWeldingAuxiliaryMenu.GetWeavingStatus(operation) == 1)
                {
                    // Passes the point returned by the WeldOn call, so WeaveOn is added to the
                    // already edited point rather than to the original.
                    point = PointManager.AddEventToPathPoint(new WeaveOn()
                    {
                        WeaveOnCommand = SlimWeldingProcessMenu.GetWeaveOnCommand(ProgramNode),
                        WeaveStartCommandFileNumber = SlimWeldingAuxiliaryMenu.GetWeaveStartCommandFileNumber(operation)
                    }, EventIndex.AfterMotion, point, operation);
                }
            }
            // This is the point as last replaced by AddEventToPathPoint, or the input point when
            // nothing was added.
            return point;
        }

        /// <summary>
        /// Edits the last point of contact
        /// </summary>
        /// <param name="operation">the operation</param>
        /// <param name="point">the last contact point of a continuous path</param>
        /// <returns>returns the edited point.</returns>
        internal override PathNode EditLastPointOfContact(CbtNode operation, PathNode point)
        {
            // The base edit runs first for every application type, and the weld events are added
            // to its result.
            point = base.EditLastPointOfContact(operation, point);
            ApplicationType applicationType = OperationManager.GetApplicationType(operation);
            if (applicationType == ApplicationType.WeldOperation)
            {
                // WeldOff and WeaveOff

                if (SlimWeldingAuxiliaryMenu.GetWeavingStatus(operation) == 1)
                {
                    // WeaveOff is added before WeldOff, the reverse of the WeldOn-then-WeaveOn
                    // sequence at the first point.
                    point = PointManager.AddEventToPathPoint(new WeaveOff()
                    {
                        WeaveOffCommand = SlimWeldingProcessMenu.GetWeavelOffCommand(ProgramNode),
                        WeaveStartCommandFileNumber = SlimWeldingAuxiliaryMenu.GetWeaveStartCommandFileNumber(operation)
                    }, EventIndex.AfterMotion, point, operation);
                }
                // WeldOff is added for every weld operation, whether or not weaving was on.
                point = PointManager.AddEventToPathPoint(new WeldOff()
                {
                    WeldOffCommand = SlimWeldingProcessMenu.GetWeldOffCommand(ProgramNode),
                    PowerSupplyName = SlimWeldingProcessMenu.GetPowerSupplyName(ProgramNode),
                    ArcEndPowerSupplyNumber = SlimWeldingAuxiliaryMenu.GetArcEndPowerSupplyNumber(operation),
                    ArcEndCommandFileNumber = SlimWeldingAuxiliaryMenu.GetArcEndCommandFileNumber(operation)
                }, EventIndex.AfterMotion, point, operation);
            }
            // For non-weld operations, this is the base result with no welding events.
            return point;
        }
        #endregion on event
        #endregion Methods
    }
}
