/// <summary>
/// The boss-challenge activity (EAT_Challenge); the activity screen opens the challenge screen.
/// </summary>
public class SYSActivityChallenge : SYSAcivityBase
{
}
