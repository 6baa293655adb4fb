/*
 * Adds arc welding events at the contact points of weld operations, on top of
 * MainProcessorOtcDaihen. The first contact point gets WeldOn and, when weaving is on, WeaveOn.
 * The last contact point first gets the base edit, then WeaveOff when weaving is on, then WeldOff.
 * Commands and the power supply name come from the program node's process menu. File and power
 * supply numbers come from the operation's auxiliary menu. The logic matches
 * MainProcessorNachiWelding line for line.
 */
using CbtNode = Raltevio.ComponentBasedTree.CbtNode;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Processor.OsakaTransformerCompanyDaihen.Default.MainProcessor;
using Raltevio.Processor.Slim.Welding.AuxiliaryMenus.SlimWelding;
using Raltevio.Processor.Slim.Welding.Events;
using Raltevio.Processor.Slim.Welding.ProcessMenus;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Application.Types;
using Raltevio.Rise.Event;

namespace Raltevio.Processor.OsakaTransformerCompanyDaihen.Welding.MainProcessor
{
    /// <summary>
    /// Process main class.
    /// </summary>
    internal class MainProcessorOtcDaihenWelding : MainProcessorOtcDaihen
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
            // Non-weld operations return the point as given, and this method does not call the
            // base implementation.
            ApplicationType applicationType = OperationManager.GetApplicationType(operation);
            // For weld operations, WeldOn is always added, before the weaving check.
            if (applicationType == ApplicationType.WeldOperation)
            {
                // WeldOn and WeaveOn

                point = PointManager.AddEventToPathPoint(new WeldOn()
                {
                    WeldOnCommand = SlimWeldingProcessMenu.GetWeldOnCommand(ProgramNode),
                    PowerSupplyName = SlimWeldingProcessMenu.GetPowerSupplyName(ProgramNode),
                    ArcStartPowerSupplyNumber = SlimWeldingAuxiliaryMenu.GetArcStartPowerSupplyNumber(operation),
                    ArcStartCommandFileNumber = SlimWeldingAuxiliaryMenu.GetArcStartCommandFileNumber(operation)
                }, EventIndex.AfterMotion, point, operation);

                // Only a weaving status of exactly 1 adds WeaveOn; 0 or any other value skips it.
                if (SlimWeldingAuxiliaryMenu.GetWeavingStatus(operation) == 1)
                {
                    // Chains on the point returned by the WeldOn call, so WeaveOn lands on the
                    // already edited point.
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
                    // WeaveOff is added before WeldOff, the start sequence in reverse.
                    point = PointManager.AddEventToPathPoint(new WeaveOff()
                    {
                        WeaveOffCommand = SlimWeldingProcessMenu.GetWeavelOffCommand(ProgramNode),
                        WeaveStartCommandFileNumber = SlimWeldingAuxiliaryMenu.GetWeaveStartCommandFileNumber(operation)
                    }, EventIndex.AfterMotion, point, operation);
                }
                // WeldOff is added whether or not weaving was on.
                point = PointManager.AddEventToPathPoint(new WeldOff()
                {
                    WeldOffCommand = SlimWeldingProcessMenu.GetWeldOffCommand(ProgramNode),
                    PowerSupplyName = SlimWeldingProcessMenu.GetPowerSupplyName(ProgramNode),
                    ArcEndPowerSupplyNumber = SlimWeldingAuxiliaryMenu.GetArcEndPowerSupplyNumber(operation),
                    ArcEndCommandFileNumber = SlimWeldingAuxiliaryMenu.GetArcEndCommandFileNumber(operation)
                }, EventIndex.AfterMotion, point, operation);
            }
            // Non-weld operations get only the base edit.
            return point;
        }
        #endregion on event
        #endregion Methods
    }
}
