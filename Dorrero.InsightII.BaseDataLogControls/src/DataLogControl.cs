using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Dorrero.InsightII.DataClient.Models.DataLoggers;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.BaseDataLogControls
{
    /// <summary>
    /// Base of every data-log viewer. A viewer is created with the data-logger model it shows and
    /// builds its view from the model's field data in <see cref="ConstructView"/>.
    /// </summary>
    public abstract class DataLogControl : UserControl
    {
        #region Constructor

        /// <summary>
        /// Keeps the data-logger model shown by this viewer.
        /// </summary>
        /// <param name="dataLoggerModel">The data-logger model, its field data provider set.</param>
        protected DataLogControl(DataLoggerBaseModel dataLoggerModel)
        {
            DataLoggerModel = dataLoggerModel;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the data-logger model shown by this viewer.
        /// </summary>
        public DataLoggerBaseModel DataLoggerModel { get; private set; }

        /// <summary>
        /// Gets the kind of data log this viewer shows.
        /// </summary>
        public abstract DataLoggerType DataLogType { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the view from the logged data. Throws DataLogPlotNotPossibleException when the
        /// data cannot be shown.
        /// </summary>
        public abstract void ConstructView();

        /// <summary>
        /// Shows the print preview of the view.
        /// </summary>
        public abstract void Print();

        /// <summary>
        /// Gets an image of the view for printing on pages with the given settings.
        /// </summary>
        public abstract Bitmap GetPrintableBitmap(PageSettings pageSettings);

        /// <summary>
        /// Puts a control filling the whole viewer into it.
        /// </summary>
        protected void AddDataLogControl(Control control)
        {
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
        }

        #endregion
    }
}
