/*
 * Holds a server notice and flags it as new during the first day after its start time.
 */
using System.Collections;

public class Notice
{
    public int id;
    public int type;
    public int startTime;
    public int endTime;
    public string title;
    public string content;

    public Notice( Hashtable table )
    {
        id = (int)table[ "id" ];
        type = (int)table[ "type" ];
        startTime = (int)table[ "startTime" ];
        endTime = (int)table[ "endTime" ];
        title = (string)table[ "title" ];
        content  = (string)table[ "content" ];
    }

    public bool IsNew()
    {
        // 86400 seconds is one day; a startTime still in the future also counts as new.
        return Now.Seconds - startTime < 86400;
    }
}
