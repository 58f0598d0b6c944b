/*
 * Pairs a OneSubModels record with the GameObject shown for it.
 */
using UnityEngine;

public class BanJianData
{
	public OneSubModels data;
	public GameObject obj;
}
