/*
 * Test harness that spawns the car prefab at __car_idx and builds its CarData from upgrade levels
 * set in the inspector. Instantiate runs the new car's Awake at once, but Start only runs later.
 * So assigning _carData right after spawning takes effect before CarController.Start reads it.
 */
using UnityEngine;

public class CarTester : MonoBehaviour
{
	public CarUpgradeTable __carUpgradeTable;

	public GameObject[] __cars;

	public CameraController _cameraController;

	public int __car_idx;

	public int __speed_lev;

	public int __stability_lev;

	public int __flipFactor_lev;

	public int __fourWD_lev;

	private void Awake()
	{
		GameObject car = Instantiate(__cars[__car_idx], new Vector3(5f, 7f, -150f), Quaternion.identity);
		car.GetComponent<CarController>()._carData = PrepareCarData();
		_cameraController._car = car.transform;
	}

	/// <summary>
	/// Reads each group of values from its own upgrade array at its own level, through
	/// CarUpgradeTable._instance_, which must already be set. Speed gives motor torque; stability
	/// gives gravity, masses and suspension; flip factor gives body torque; 4WD gives front torque
	/// and friction. A level past its array's length throws.
	/// </summary>
	public CarData PrepareCarData()
	{
		float motorTorque = CarUpgradeTable._instance_.__table.__cars[__car_idx].__speed_upg[__speed_lev]._motorTorque;
		float gravity = CarUpgradeTable._instance_.__table.__cars[__car_idx].__stability_upg[__stability_lev]._gravity;
		float carMass = CarUpgradeTable._instance_.__table.__cars[__car_idx].__stability_upg[__stability_lev]._carMass;
		float wheelMass = CarUpgradeTable._instance_.__table.__cars[__car_idx].__stability_upg[__stability_lev]._wheelMass;
		float wheelDampingRate = CarUpgradeTable._instance_.__table.__cars[__car_idx].__stability_upg[__stability_lev]._wheelDampingRate;
		float suspensionSpring = CarUpgradeTable._instance_.__table.__cars[__car_idx].__stability_upg[__stability_lev]._suspensionSpring;
		float suspensionDamper = CarUpgradeTable._instance_.__table.__cars[__car_idx].__stability_upg[__stability_lev]._suspensionDamper;
		float suspensionDistance = CarUpgradeTable._instance_.__table.__cars[__car_idx].__stability_upg[__stability_lev]._suspensionDistance;
		float suspensionTargetPosition = CarUpgradeTable._instance_.__table.__cars[__car_idx].__stability_upg[__stability_lev]._suspensionTargetPosition;
		float carTorque = CarUpgradeTable._instance_.__table.__cars[__car_idx].__flipFactor_upg[__flipFactor_lev]._carTorque;
		float frontWheelsTorque = CarUpgradeTable._instance_.__table.__cars[__car_idx].__fourWD_Upg[__fourWD_lev]._frontWheelsTorque;
		float wheelFriction = CarUpgradeTable._instance_.__table.__cars[__car_idx].__fourWD_Upg[__fourWD_lev]._wheelFriction;
		return new CarData(__car_idx, motorTorque, gravity, carMass, wheelMass, wheelDampingRate, suspensionSpring, suspensionDamper, suspensionDistance, suspensionTargetPosition, carTorque, frontWheelsTorque, wheelFriction);
	}
}
