/// <summary>
/// Size levels whose values equal their sizes, plus Hight at 10000.
/// </summary>
public enum MemSizeType
{
    Size256 = 256, 
    Size512 = 512, 
    Size768 = 768,
    Size1024 = 1024,

    Hight = 10000,
}
