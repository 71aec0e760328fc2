/// <summary>
/// Agency type codes: None is zero, four others run one to four.
/// </summary>
public enum AgencyType
{
    None = 0,
    Cn = 1,
    Kor = 2,
    TaiWan = 3,
    Tha = 4,
}
