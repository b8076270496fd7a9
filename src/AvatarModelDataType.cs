/// <summary>
/// The avatar ids of the six player models, in the order of the character-creation buttons.
/// </summary>
public static class AvatarModelDataType
{
    public const int AMT_ModelManOne = 0;
    public const int AMT_ModelManTwo = 1;
    public const int AMT_ModelManThree = 2;
    public const int AMT_ModelWomanOne = 3;
    public const int AMT_ModelWomanTwo = 4;
    public const int AMT_ModelWomanThree = 5;
}
