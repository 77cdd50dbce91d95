/*
 * Common base for items, giving each the same set of public fields for identity, display, price,
 * quality, level and amount.
 */
using UnityEngine;

public abstract class AbstractItem
{
    public int Id;

    public int EntryId;

    public string Name;

    public int Price;

    public int Quality;

    public string Icon;

    public int Level;

    public int Amount;

    public string Desc;

    protected AbstractItem()
    { }
}
