/*
 * Builds the bag's list contents for one of five tabs (all, items, equips, totems, runes) by
 * copying the player's collections, sorting each with its own comparator, and pushing the results
 * into a UILoopDraggablePanel. Sort is the only entry point: it clears the panel, calls the
 * matching Sort* helpers, then the Add*ByUse helpers. Those helpers add unused entries to the
 * panel at once and collect used ones into a shared ArrayList. Sort appends that list last, so
 * used gear always trails unused gear.
 */
using System.Collections;
using System.Collections.Generic;

public class BagSort
{
	/// <summary>
	/// Display titles indexed by tab; the index matches the case numbers in Sort.
	/// </summary>
	public static string[] NAME = {
		"全部",		// 0
		"道具",		// 1
		"装备",		// 2
		"图腾",		// 3
		"符文"		// 4
	};

	/// <summary>
	/// Item type values in display order; a type's position in this list is its sort rank. Types
	/// not listed get IndexOf -1 and so sort ahead of every listed type.
	/// </summary>
	private static List<int> mSort;

	static BagSort()
	{
		mSort = new List<int>();
		mSort.Add(19);
		mSort.Add(11);
		mSort.Add(15);
		mSort.Add(12);
		mSort.Add(6);
		mSort.Add(5);
		mSort.Add(16);
		mSort.Add(17);
		mSort.Add(18);
		mSort.Add(7);
		mSort.Add(10);
		mSort.Add(14);
		mSort.Add(4);
		mSort.Add(13);
		mSort.Add(21);
		mSort.Add(3);
		mSort.Add(8);
		mSort.Add(22);
		mSort.Add(0);
	}

	/// <summary>
	/// With include false, used equips, totems and runes are left out entirely. An index outside 0
	/// to 4 leaves the panel cleared and empty.
	/// </summary>
	public static void Sort(ref UILoopDraggablePanel panel, int index, bool include = true)
	{
		// Passes true only when the requested tab is already the panel's current page.
		if (panel.pageTag.curPageIndex == index)
		{
			panel.clearDatas(true);
		}
		else
		{
			panel.clearDatas(false);
		}

		List<Item> items;
		List<Equip> equips;
		List<Totem> totems;
		List<Rune> runes;

		// Collects used entries from the Add*ByUse helpers so they are appended after every unused
		// entry.
		ArrayList array = new ArrayList();

		switch (index)
		{
		// Order here is items, then unused equips, totems and runes; used ones of all three kinds
		// follow together via the shared array.
		case 0: // 全部
			// 道具
			items = SortItem();
			// 装备
			equips = SortEquip();
			// 图腾
			totems = SortTotem();
			// 符文
			runes = SortRune();

			// 道具

			foreach (Item item in items)
			{
				panel.addData(item);
			}

			// 装备
			AddEquipByUse(ref panel, ref equips, ref array, include);
			// 图腾
			AddTotemByUse(ref panel, ref totems, ref array, include);
			// 符文
			AddRuneByUse(ref panel, ref runes, ref array, include);
			break;
		case 1: // 道具
			// 道具
			items = SortItem();
			foreach (Item item in items)
			{
				panel.addData(item);
			}
			break;
		case 2: // 装备
			// 装备
			equips = SortEquip();
			AddEquipByUse(ref panel, ref equips, ref array, include);
			break;
		case 3: // 图腾
			// 图腾
			totems = SortTotem();
			AddTotemByUse(ref panel, ref totems, ref array, include);
			break;
		case 4: // 符文
			// 符文
			runes = SortRune();
			AddRuneByUse(ref panel, ref runes, ref array, include);
			break;
		}

		// Runs after the switch so used entries land at the very end, below every unused entry.
		for (int i = 0; i < array.Count; i++)
		{
			panel.addData(array[i]);
		}
	}

	private static List<Item> SortItem()
	{
		List<Item> items = new List<Item>();

		foreach (Item item in Global.Player.Items.Values)
		{
			items.Add(item);
		}

		// Orders by rank in mSort, then higher Quality first, then higher EntryId first. For
		// example, type 19 (rank 0) comes before type 11 (rank 1) whatever their quality.
		items.Sort(delegate(Item x, Item y) {

			int index_x = mSort.IndexOf((int)x.Type);
			int index_y = mSort.IndexOf((int)y.Type);

			if (index_x == index_y)
			{
				if (x.Quality == y.Quality)
				{
					return y.EntryId.CompareTo(x.EntryId);
				}

				return y.Quality.CompareTo(x.Quality);
			}

			return index_x.CompareTo(index_y);
		});

		return items;
	}

	private static List<Equip> SortEquip()
	{
		List<Equip> equips = new List<Equip>();

		foreach (Equip equip in Global.Player.Equips.Values)
		{
			equips.Add(equip);
		}

		// Orders by higher Quality first, then lower Position first, then higher EntryId first.
		equips.Sort(delegate(Equip x, Equip y) {

			if (x.Quality == y.Quality)
			{
				if (x.Position == y.Position)
				{
					return y.EntryId.CompareTo(x.EntryId);
				}
				
				return x.Position.CompareTo(y.Position);
			}
			
			return y.Quality.CompareTo(x.Quality);
		});

		return equips;
	}

	private static List<Totem> SortTotem()
	{
		List<Totem> totems = new List<Totem>();

		foreach (Totem totem in Global.Player.Totems.Values)
		{
			totems.Add(totem);
		}

		// Orders by higher Status first, then higher Quality first, then higher EntryId first.
		// Totems with a nonzero Status therefore lead the sorted list, though AddTotemByUse later
		// moves them behind unused ones when include is true.
		totems.Sort(delegate(Totem x, Totem y) {
			
			if (x.Status == y.Status)
			{
				if (x.Quality == y.Quality)
				{
					return y.EntryId.CompareTo(x.EntryId);
				}
				
				return y.Quality.CompareTo(x.Quality);
			}
			
			return y.Status.CompareTo(x.Status);
		});

		return totems;
	}

	private static List<Rune> SortRune()
	{
		List<Rune> runes = new List<Rune>();

		foreach (Rune rune in Global.Player.Runes.Values)
		{
			runes.Add(rune);
		}

		// Orders by higher Quality first, then higher EntryId first.
		runes.Sort(delegate(Rune x, Rune y) {
			
			if (x.Quality == y.Quality)
			{
				return y.EntryId.CompareTo(x.EntryId);
			}
			
			return y.Quality.CompareTo(x.Quality);
		});

		return runes;
	}

	private static void AddEquipByUse(ref UILoopDraggablePanel panel, ref List<Equip> list1, ref ArrayList list2, bool include)
	{
		foreach (Equip equip in list1)
		{
			// Keeps the sorted order within each group: unused entries go straight to the panel
			// and used ones go into list2 in the same relative order.
			if (include)
			{
				// 未使用
				if (equip.HeroId == 0)
				{
					panel.addData(equip);
				}
				else // 已使用
				{
					list2.Add(equip);
				}
			}
			else
			{
				// With include false, used equips are skipped and list2 is left untouched.
				if (equip.HeroId == 0)
				{
					panel.addData(equip);
				}
			}
		}
	}

	private static void AddTotemByUse(ref UILoopDraggablePanel panel, ref List<Totem> list1, ref ArrayList list2, bool include)
	{
		foreach (Totem totem in list1)
		{
			if (include)
			{
				// 未使用
				if (totem.Status == 0)
				{
					panel.addData(totem);
				}
				else // 已使用
				{
					list2.Add(totem);
				}
			}
			else
			{
				if (totem.Status == 0)
				{
					panel.addData(totem);
				}
			}
		}
	}

	private static void AddRuneByUse(ref UILoopDraggablePanel panel, ref List<Rune> list1, ref ArrayList list2, bool include)
	{
		foreach (Rune rune in list1)
		{
			if (include)
			{
				// 未使用
				if (rune.HeroId == 0)
				{
					panel.addData(rune);
				}
				else // 已使用
				{
					list2.Add(rune);
				}
			}
			else
			{
				if (rune.HeroId == 0)
				{
					panel.addData(rune);
				}
			}
		}
	}
}
