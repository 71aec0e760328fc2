/// <summary>
/// Whose data LocalDataManager reads and writes: PLAYER is the local player's data file.
/// </summary>
public static class UserType
{
    public const int PLAYER = LocalDataManager.LocalDataTpye;
}
