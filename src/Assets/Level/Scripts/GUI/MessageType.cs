/*
 * The kinds of game message; MessageDictionary.GetMessage turns each one into text.
 */
namespace Quest1.GUI
{
    public enum MessageType
    {
        CharacterFallDown,
        GetKey,
        ClosedDoorNeedKey,
        TeleportSuccess,
        GetJumpEnergy
    }
}
