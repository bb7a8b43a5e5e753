namespace SyveTo.Common.UI
{
    using System;

    /// <summary>
    /// Provides a way to write in an exit-safe manner using the try-finally structure.
    /// </summary>
    public class DisposeAction : IDisposable
    {
        /// <summary>
        /// May be null. Dispose then does nothing.
        /// </summary>
        private Action disAction;

        /// <summary>
        /// Initializes a new instance of the <see cref="DisposeAction"/> class.
        /// </summary>
        /// <param name="disAction">The action to be performed on disposal.</param>
        public DisposeAction(Action disAction)
        {
            this.disAction = disAction;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Runs the action on every Dispose call. Its exceptions are swallowed so disposal
            // never throws.
            try
            {
                disAction?.Invoke();
            }
            catch
            {
            }
        }
    }
}
