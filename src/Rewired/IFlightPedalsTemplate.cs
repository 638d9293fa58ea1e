namespace Rewired {
    /// <summary>
    /// Defines additional members for access to flightpedals axis elements.
    /// </summary>
    public interface IFlightPedalsTemplate : IControllerTemplate {

        /// <summary>
        /// Left pedal.
        /// </summary>
        IControllerTemplateAxis leftPedal { get; }
        /// <summary>
        /// Right pedal
        /// </summary>
        IControllerTemplateAxis rightPedal { get; }
        /// <summary>
        /// slide is a third axis element beside leftPedal and rightPedal.
        /// </summary>
        IControllerTemplateAxis slide { get; }
    }
}
