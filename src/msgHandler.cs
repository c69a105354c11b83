/// <summary>
/// A screen that takes the server's messages: ServerManager hands each session message, room join,
/// room leave and room message to the msgHandler on its current screen (thing).
/// </summary>
public interface msgHandler<T>
{
    void handleMessage(T msg);
    void handleJoinedRoom(NodeRoom room);
    void handleLeftRoom(NodeRoom room);
    void handleRoomMessage(NodeRoom room, T msg);
}
