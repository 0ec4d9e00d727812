namespace MMO.Common.EnergyGrab
{
    /// <summary>
    /// State of the energy-grab rules (SceneRules.state).
    /// </summary>
    public enum EState
    {
        Play,
    }
}
