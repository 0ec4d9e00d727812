namespace MMO.Common.EnergyGrab
{
    /// <summary>
    /// State of the energy-grab rules (SceneRules.state); 0 is the prebattle wait (BattleUi).
    /// </summary>
    public enum EState
    {
        Play = 1,
    }
}
