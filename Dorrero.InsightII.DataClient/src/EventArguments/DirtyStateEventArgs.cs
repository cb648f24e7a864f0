using System;

namespace Dorrero.InsightII.DataClient.EventArguments
{
    /// <summary>
    /// arguments for a dirty state event.
    /// </summary>
    public class DirtyStateEventArgs : EventArgs
    {
        /// <summary>
        /// Shared instance reporting not dirty. IsDirty has a private setter, so handlers cannot
        /// change it. It hides EventArgs.Empty when accessed through this type.
        /// </summary>
        public static readonly DirtyStateEventArgs Empty = new DirtyStateEventArgs(false);

        /// <summary>
        /// Initializes a new instance of the <see cref="DirtyStateEventArgs" /> class.
        /// </summary>
        /// <param name="isDirtyState">if set to <c>true</c> [is dirty state].</param>
        public DirtyStateEventArgs(bool isDirtyState)
        {
            IsDirty = isDirtyState;
        }

        /// <summary>
        /// Gets a value indicating whether [is dirty].
        /// </summary>
        /// <value><c>true</c> if [is dirty]; otherwise, <c>false</c>.</value>
        public bool IsDirty { get; private set; }
    }
}
