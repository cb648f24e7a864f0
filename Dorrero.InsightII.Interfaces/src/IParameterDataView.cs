/*
 * Contract for a disposable parameter view. It saves, resets and prints its data, reports unsaved
 * edits and read-only state, follows a login level, and hands out its Windows Forms control and
 * dynamic index views.
 */
using System;
using System.Collections.ObjectModel;

namespace Dorrero.InsightII.Interfaces
{
    public interface IParameterDataView : IDisposable
    {
        string ID { get; }
        string HelpID { get; }
        int Identifier { get; }
        void Save();
        void Reset();
        void Print();
        System.Drawing.Bitmap GetPrintableBitmap(System.Drawing.Printing.PageSettings pageSettings);
        bool IsViewDirty();
        bool IsViewReadOnly
        {
            get;
            set;
        }

        void SetViewLoginLevel(LoginLevel loginLevel);

        ModelCreationMode ConfigModelCreationMode
        {
            get;
        }

        System.Windows.Forms.Control GetParameterGroupsControl();
        ReadOnlyCollection<IIndexDataView> GetDynamicIndexViews();

        LoginLevel CurrentViewLoginLevel { get; }
    }
}
