/*
 * Serializable skill entry: library index, rank, loadout slot and whether it is applied.
 */
using System;

[Serializable]
public struct SkillStruct
{
    public int _skillLibraryIndex;
    public int _rank;
    public int _loadoutIndex;
    public bool _isAppliedToLoadout;
}
