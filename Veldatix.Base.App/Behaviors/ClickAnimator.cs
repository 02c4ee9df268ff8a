using System.Threading.Tasks;
using Xamarin.Forms;

namespace Veldatix.Base.App.Behaviors
{
    public class ClickAnimator<T> where T : VisualElement, ICommandable
    {
        private readonly T _view;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClickAnimator{T}"/> class.
        /// </summary>
        /// <param name="viewToAnimate">The view to animate.</param>
        public ClickAnimator(T viewToAnimate)
        {
            _view = viewToAnimate;
        }

        /// <summary>
        /// Animates the command asynchronous.
        /// </summary>
        private async Task animateCommand()
        {
            // While a ScaleTo animation is running on the view, the tap is ignored, so quick
            // repeated taps do not run the command again.
            if (!_view.AnimationIsRunning(nameof(ViewExtensions.ScaleTo)))
            {
                await _view.ScaleTo(.95, 50, Easing.CubicOut);
                await _view.ScaleTo(1, 50, Easing.CubicIn);
                // Started but awaited only after the command runs, so the command does not wait
                // for it, while the view stays in a 500 ms scale animation that the check above
                // treats as busy.
                var resetTask = _view.ScaleTo(1, 500, Easing.Linear);
                _view.Command?.Execute(_view.CommandParameter);
                await resetTask;
            }
        }

        /// <summary>
        /// Gets the animated command.
        /// </summary>
        /// <returns>Command.</returns>
        public Command GetAnimatedCommand()
        {
            return new Command(async () => await animateCommand());
        }
    }
}
