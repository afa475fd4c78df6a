/*
 * The kind of connected peer. The server handshake sets Host or Viewer.
 */
namespace WebSockets.Common
{
    public enum enumSimonTyp
    {
        Unknown = 0,
        Viewer,
        Host,
        Config
    }
}
