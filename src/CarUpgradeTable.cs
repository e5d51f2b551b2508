/*
 * Serializable upgrade tables, indexed first by car and then by level, that CarTester reads to
 * build CarData. CarUpgradeTable holds them as a single instance that persists across scene loads.
 */
using System;
using UnityEngine;

[Serializable]
public class _Speed_Upg_
{
	public float _motorTorque;
}

[Serializable]
public class _Stability_Upg_
{
	public float _gravity;

	public float _carMass;

	public float _wheelMass;

	public float _wheelDampingRate;

	public float _suspensionSpring;

	public float _suspensionDamper;

	public float _suspensionDistance;

	public float _suspensionTargetPosition;
}

[Serializable]
public class _FlipFactor_Upg_
{
	public float _carTorque;
}

[Serializable]
public class _FourWD_Upg_
{
	public float _frontWheelsTorque;

	public float _wheelFriction;
}

[Serializable]
public class _Upgrades_
{
	public _Speed_Upg_[] __speed_upg;

	public _Stability_Upg_[] __stability_upg;

	public _FlipFactor_Upg_[] __flipFactor_upg;

	public _FourWD_Upg_[] __fourWD_Upg;
}

[Serializable]
public class _Cars_
{
	/// <summary>
	/// Indexed by car index; each upgrade array inside is indexed by upgrade level.
	/// </summary>
	public _Upgrades_[] __cars;
}

[Serializable]
public class _UC_Upgrades_
{
	public int[] __uc_speed_upg;

	public int[] __uc_stability_upg;

	public int[] __uc_flipFactor_upg;

	public int[] __uc_fourWD_Upg;
}

[Serializable]
public class _UC_Cars_
{
	public _UC_Upgrades_[] __uc_cars;
}

public class CarUpgradeTable : MonoBehaviour
{
	public static CarUpgradeTable _instance_;

	public _Cars_ __table;

	public _UC_Cars_ __uc_Table;

	public int[] __cars_unlock_gems;

	public int[] __envs_unlock_gems;

	/// <summary>
	/// The first instance survives scene loads and is published in _instance_; any later copy
	/// destroys its own GameObject, so the first instance's tables stay in use.
	/// </summary>
	private void Awake()
	{
		if (_instance_ == null)
		{
			DontDestroyOnLoad(gameObject);
			_instance_ = this;
		}
		else if (_instance_ != this)
		{
			Destroy(gameObject);
		}
	}
}
