/// <summary>Owner of a state machine (the battle flow, a unit); its states reach it as m_kControl.</summary>
public class FSMControl
{
    public FSMMachine m_kMachine = new FSMMachine();
}
