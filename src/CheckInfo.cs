/*
 * Holds a set of string results and one string array on a component reachable through the static
 * Instance, which Awake replaces with the scene object; InitData clears every field.
 */
using UnityEngine;

public class CheckInfo : MonoBehaviour 
{
	public static CheckInfo Instance = new CheckInfo();

	public string same;
	public string[] hess;
	public string blend;
	public string stereo;
	public string contrast;
	public string outline;
	public string direction;
	public string exquisite;
	public string colour;

	// Use this for initialization
	void Awake () 
	{
		Instance = this;
	}
	
	void Start () 
	{
	
	}

	void Update () 
	{
	
	}

	public void InitData()
	{
		same = string.Empty;
		// hess is set to null, not to an empty array.
		hess = null;
		blend = string.Empty;
		stereo = string.Empty;
		contrast = string.Empty;
		outline = string.Empty;
		direction = string.Empty;
		exquisite = string.Empty;
		colour = string.Empty;
	}
}
