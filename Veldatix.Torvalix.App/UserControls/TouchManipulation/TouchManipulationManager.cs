namespace Veldatix.Torvalix.App.UserControls.TouchManipulation
{
    public enum TouchManipulationMode
    {
        None,
        PanOnly,
        IsotropicScale
    }

    /// <summary>How the touches may move and scale the drawing.</summary>
    public class TouchManipulationManager
    {
        /// <summary>
        /// Pans by default. None blocks panning, and IsotropicScale adds two-finger scaling.
        /// </summary>
        public TouchManipulationMode Mode { get; set; } = TouchManipulationMode.PanOnly;
    }
}
