/*
 * Represents a server mail with at most one attached reward, and orders mails through CompareTo.
 * CopyFrom overwrites every field from another mail, sharing its Reward object instead of building
 * a new one.
 */
using System;
using System.Collections;

public class Mail : IComparable
{
    public int id;
    public int userId;
    public string title;
    public string content;

    public Reward reward;

    public int type;
    public int begTime;
    public int endTime;
    public int status;

    public Mail( Hashtable data )
    {
        id = (int)data[ "id" ];
        userId = (int)data[ "userId" ];
        title = (string)data[ "title" ];
        content  = (string)data[ "content" ];

        // Only the first comma-separated attachment is used, and only when it splits into exactly
        // three underscore parts: "1_2001_5" gives Reward((ItemType)1, 2001, 5). Any other shape
        // leaves reward null.
        string attach = (string)data[ "attach" ];
        if( !string.IsNullOrEmpty( attach ) )
        {
            string[] a = attach.Split( new char[] { ',' } );
            if( a.Length > 0 )
            {
                string[] rc = a[ 0 ].Split( new char[] { '_' } );
                if( rc.Length == 3 )
                {
                    reward = new Reward( (ItemType)( int.Parse( rc[ 0 ] ) ), int.Parse( rc[ 1 ] ), int.Parse( rc[ 2 ] ) );
                }
            }
        } 

        type = (int)data[ "type" ];
        begTime = (int)data[ "begTime" ];
        endTime = (int)data[ "endTime" ];
        status = (int)data[ "status" ];
    }

    public void CopyFrom( Mail mail )
    {
        this.id = mail.id;
        this.userId = mail.userId;
        this.title = mail.title;
        this.content = mail.content;
        this.reward = mail.reward;

        this.type = mail.type;
        this.begTime = mail.begTime;
        this.endTime = mail.endTime;
        this.status = mail.status;
    }

    /// <summary>
    /// Sort order: status 1 first, then mails with a reward, then status 2, then earlier endTime,
    /// then lower id; equal on all gives 0. For example two status-1 mails with rewards and
    /// endTimes 100 and 200 put the first ahead. A target that is not a Mail throws on the cast.
    /// </summary>
    public int CompareTo( object target )
    {
        Mail mail = (Mail)target;

        // 邮件状态未读的优先读取
        if( this.status == 1 && mail.status != 1 )
        {
            return -1;
        }
        else if( this.status != 1 && mail.status == 1 )
        {
            return 1;
        }
        else
        {
            // 带有奖励的邮件优先读取
            if( this.reward != null && mail.reward == null )
            {
                return -1;
            }
            else if( this.reward == null && mail.reward != null )
            {
                return 1;
            }
            else
            {
                // 未领取奖励的邮件优先读取
                if( this.status == 2 && mail.status != 2 )
                {
                    return -1;
                }
                else if( this.status != 2 && mail.status == 2 )
                {
                    return 1;
                }
                else
                { 
                    if( this.endTime < mail.endTime )
                    {
                        return -1;
                    }
                    else if( this.endTime > mail.endTime )
                    {
                        return 1;
                    }
                    else
                    { 
                        if( this.id < mail.id )
                        {
                            return -1;
                        }
                        else if( this.id > mail.id )
                        {
                            return 1;
                        }
                    }
                }
            }
        }

        return 0;
    }
}
