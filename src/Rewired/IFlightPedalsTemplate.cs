#pragma warning disable 1591
namespace Rewired { 
    using Rewired.Utils.Interfaces;
    using Rewired.Data.Mapping;

    // NOTE: This is a stripped-down version of this interface.

    /// <summary>
    /// Template: Flight Pedals
    /// Version: 1.0
    /// Guid: f965c3bf-8936-47ef-9800-3fd05a261fa0
    /// 
    /// Template interface for the Flight Pedals controller template.
    ///
    /// This is a static interface. All Element Identifier names and Element Identifier IDs are readonly and are guaranteed not to change.
    /// 
    /// See Rewired.Data.ElementIdentifierPreset class for preset element creation helpers.
    /// </summary>
    public interface IFlightPedalsTemplate : IControllerTemplate {

        /// <summary>
        /// Left Pedal
        /// </summary>
        IControllerTemplateAxis leftPedal { get; }
        /// <summary>
        /// Right Pedal
        /// </summary>
        IControllerTemplateAxis rightPedal { get; }
        /// <summary>
        /// Slide
        /// </summary>
        IControllerTemplateAxis slide { get; }
    }

    // NOTE: Removed the rest of the methods in this interface as it's almost as much
    // text as the entire Rewired package. The complete version is available on
    // the Rewired website if it's neeed for reference.
}
#pragma warning restore 1591
