/*
 * Stand-in for NGUI's inventory example: InvStat, one stat an item gives, such as +10 Health or
 * +5% Mana. Identifier names what it changes, Modifier says whether amount is added to the
 * value (Added) or is a percentage of the base value (Percent).
 */
using System;

[Serializable]
public class InvStat
{
    public enum Identifier
    {
        Health,
        HealthRecover,
        Breath,
        Armor,
        Mana,
        ManaRecover,
        LootDistance
    }

    public enum Modifier
    {
        Added,
        Percent
    }

    public Identifier id;
    public Modifier modifier;
    public float amount;
}
