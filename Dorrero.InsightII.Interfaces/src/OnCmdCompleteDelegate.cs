/*
 * Handler signature for command completion, with result and error code in CmdEventArgs.
 */
namespace Dorrero.InsightII.Interfaces
{
    public delegate void OnCmdComplete(object sender, CmdEventArgs e);
    
}
