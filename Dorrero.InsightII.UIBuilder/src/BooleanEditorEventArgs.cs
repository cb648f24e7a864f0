using System;
using Dorrero.InsightII.DataClient.ParamDefinition;

namespace Dorrero.InsightII.UIBuilder
{
    /// <summary>
    /// Though the name suggest that its only for BooleanEditorEventArgs.
    /// It is now being used by other Editors as well.
    /// </summary>
    internal class BooleanEditorEventArgs : EventArgs
    {
        public BooleanEditorEventArgs(Parameter parameter, bool isEditorChecked)
        {
            WrappedParameter = parameter;
            IsEditorChecked = isEditorChecked;
        }

        public bool IsEditorChecked { get; private set; }

        public Parameter WrappedParameter { get; private set; }
    }
}
