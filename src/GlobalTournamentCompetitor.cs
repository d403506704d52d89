/*
 * Holds one global tournament entry's id, name, player flag and points for the standings; Points
 * has a setter so the tournament can update the player's score after each catch.
 */
using System;
using UnityEngine;

public class GlobalTournamentCompetitor : ICompetitorDataSource {
	
	private String m_id;
	private String m_name;
	private Single m_points;
	
	private Boolean m_isPlayer;
	
	public GlobalTournamentCompetitor(String id, String name, Single points, Boolean isPlayer){
		m_id = id;
		m_name = name;
		m_points = points;
		
		m_isPlayer = isPlayer;
	}
	
	public String ID {
		get { return m_id; }
	}
	
	public String Name {
		get { return m_name; }
	}
	
	public Boolean IsPlayer {
		get { return m_isPlayer; }
	}
	
	public Single Points {
		get { return m_points; }
		set{
			m_points = value;
		}
	}
}
