/// <summary>
/// The first byte of a Message: the header values of Message (HEADER_HANDSHAKE to HEADER_SERVICE),
/// and Level after them.
/// </summary>
public enum MsgType : byte
{
    Handshake = 1,
    Session = 2,
    Room = 3,
    Service = 4,
    Level = 5
}
