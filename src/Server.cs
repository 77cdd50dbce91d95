/*
 * Describes a game server, built empty, from a name and URL, or from one decoded record whose
 * fields are cast directly, so inited must hold a boolean. GetServerList decodes the JSON text
 * stored under "servers" in the event data and expects a "servers" array inside it. It drops
 * entries whose serverStatus is "3" and returns the rest sorted with CompareTo. An absent key, a
 * failed decode or a value that is not an array yields an empty list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Server : IComparable{

	public string id;
	public string productId;
	public string regionId;
	public string runningStatus;
	public string onlineStatus;
	public string activitiesStatus;
	public string serverName;
	public string serverHost;
	public string serverPort;
	public string serverDate;
	public string serverStatus;
	public string serverUrl;
	public string mjCheckServer;
	public bool inited;
	public string initedtime;

	public Server(){}

	public Server(string name, string url){
		serverName = name;
		serverUrl = url;
	}

	public Server(Hashtable data){
		id = (string)data["id"];
		productId = (string)data["productId"];
		regionId = (string)data["regionId"];
		runningStatus = (string)data["runningStatus"];
		onlineStatus = (string)data["onlineStatus"];
		activitiesStatus = (string)data["activitiesStatus"];
		serverName = (string)data["serverName"];
		serverHost = (string)data["serverHost"];
		serverPort = (string)data["serverPort"];
		serverDate = (string)data["serverDate"];
		serverStatus = (string)data["serverStatus"];
		serverUrl = (string)data["serverUrl"];
		mjCheckServer = (string)data["mjCheckServer"];
		inited = (bool)data["inited"];
		initedtime = (string)data["initedtime"];
	}

	public static List<Server> GetServerList(Hashtable evtdata){
		List<Server> servers = new List<Server>();
		if(evtdata.ContainsKey("servers")){
			Hashtable data = JsonSerializer.Decode(evtdata["servers"] as string) as Hashtable;
			if(data != null && data.ContainsKey("servers")){
				ArrayList array = data["servers"] as ArrayList;
				if(array != null){
					foreach(Hashtable ht in array){
						Server server = new Server(ht);
						if(server.serverStatus != "3")
							servers.Add(server);
					}
				}
			}
		}
		servers.Sort();
		return servers;
	}

	/// <summary>
	/// The other server's regionId is compared to this one's, which reverses the usual order, so
	/// Sort puts higher ids first. Ids are strings, so "9" sorts ahead of "10".
	/// </summary>
	public int CompareTo (object target)
	{
		Server server = (Server)target;
		return server.regionId.CompareTo(this.regionId);
	}

}
