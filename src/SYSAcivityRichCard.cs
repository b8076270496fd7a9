/// <summary>
/// The rich-card activity (EAT_RichCard).
/// </summary>
public class SYSAcivityRichCard : SYSAcivityBase
{
}
