/*
 * Builds a chip report from a response Hashtable, looking up the chip's display name by its id.
 */
using UnityEngine;
using System.Collections;

public class ChipReport {
	
	public int id;
	public int chipId;
	public string chipName;
	public string attackerName;
	
	public ChipReport( Hashtable data ) {
		this.id           = (int)data["id"];
		this.chipId       = (int)data["chipId"];
		// Column 1 of the FormulaPieces row keyed by chipId; this is null when no row matches.
		this.chipName     = DataBase.SelectWhere( "FormulaPieces" , 1 , this.chipId );
		this.attackerName = (string)data["attackerName"];
	}
}
