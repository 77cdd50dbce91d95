/*
 * Wraps an inventory item: fixed fields come from the Props row for EntryId, and server payloads
 * fill id, count, expiry and price through Update. The hashtable constructor relies on the
 * payload's itemId key to load the row.
 */
using System;
using System.Collections;

public class Item : AbstractItem
{
    public int Expire;
    public int AmountMax;

    public ItemType Type;
    public int SubType;

    public bool IsBatchUse;

    public Item( int EntryId, int Amount = 0 )
    {
        this.Amount = Amount ;
        this.EntryId = EntryId;

        InitBase( EntryId );
    }

    public Item( Hashtable data )
    {
        Update( data );
    }

    private void InitBase( int EntryId )
    {
        info = DataBase.SelectWhere( "Props", EntryId );

        Name = info[ 2 ];

        Type = (ItemType)( int.Parse( info[ 3 ] ) );
        SubType = int.Parse( info[ 4 ] );
        Level = int.Parse( info[ 5 ] );
        Quality = int.Parse( info[ 6 ] );
        Icon = info[ 11 ];
        AmountMax = int.Parse( info[ 8 ] );
        Desc = info[ 13 ];
        // Batch use is on only when column 19 is exactly "1".
        IsBatchUse = info[ 19 ] == "1";
    }

    public void Update( Hashtable data )
    {
        HashUtil.TryGetValue( data, "id", ref this.Id );

        if( HashUtil.TryGetValue( data, "itemId", ref this.EntryId ) )
        {
            InitBase( this.EntryId );
        }

        int diff = 0;
        // When itemNum is found, the diff filled by TryGetValue is passed to Reward.Add together
        // with the entry id.
        if( HashUtil.TryGetValue( data, "itemNum", ref this.Amount, ref diff ) )
        {
            // 添加到红点提示系统
            Reward.Add( ItemType.Item, this.EntryId, diff );
        }
        
        HashUtil.TryGetValue( data, "expire", ref this.Expire );
        // The server's sailPrice key feeds Price.
        HashUtil.TryGetValue( data, "sailPrice", ref this.Price );
    }

    private string[] info;

    public string[] Info
    {
        get
        {
            return this.info;
        }
    }
}
