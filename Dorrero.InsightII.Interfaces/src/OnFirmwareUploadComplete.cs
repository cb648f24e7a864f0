/*
 * Handler signature for firmware update steps, each carrying its inner command progress.
 */
namespace Dorrero.InsightII.Interfaces
{
    public delegate void OnFirmwareUpdateProgress(object sender, FirmwareUpdateProgressEventArgs e);
}
