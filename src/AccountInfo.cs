/*
 * Holds one account's details as public fields on a component, with a whole-number balance.
 */
using UnityEngine;

public class AccountInfo : MonoBehaviour 
{
	public string id;
	public string hospital_name;
	public string login_account;
	public string description;
	public string contact_phone;
	public string contact_name;
	public string address;
	public string create_time;
	public string password;
	public int balance;
   

}
