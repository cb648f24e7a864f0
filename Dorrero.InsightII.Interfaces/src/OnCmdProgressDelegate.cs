/*
 * Handler signature for command progress, with message and byte counts in CmdProgressEventArgs.
 */
namespace Dorrero.InsightII.Interfaces
{
    public delegate void OnCmdProgress(object sender, CmdProgressEventArgs e);
    
}
