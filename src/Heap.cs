/*
 * Generic heap shell holding an item array and a Comparison delegate; the comparison-only
 * constructor chains to the capacity constructor with capacity 0.
 */
using System;
using UnityEngine;

public class Heap<T>
{
    private T[] items;

    private Comparison<T> comparison;
    public Heap(Comparison<T> comparison) : this(0, comparison)
    {

    }

    public Heap(int capacity, Comparison<T> comparison)
    {

    }

    public void Add(T item)
    {

    }

    public void Remove(T item)
    {

    }
}
