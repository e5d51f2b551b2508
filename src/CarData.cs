/*
 * Serializable bundle of the tuning values that CarController.Start applies to the rigidbody,
 * wheel colliders, gravity and torques. The full constructor copies each argument into its
 * matching field.
 */
using System;
using UnityEngine;

[Serializable]
public class CarData
{
	public int _carIndex;

	public float _motorTorque;

	/// <summary>
	/// Becomes the y of Physics.gravity once the game starts, so a negative value pulls down.
	/// </summary>
	public float _gravity;

	public float _carMass;

	public float _wheelMass;

	public float _wheelDampingRate;

	public float _suspensionSpring;

	public float _suspensionDamper;

	public float _suspensionDistance;

	public float _suspensionTargetPosition;

	public float _carTorque;

	/// <summary>
	/// Multiplier on motor torque for wheel colliders 0 and 1 only.
	/// </summary>
	public float _frontWheelsTorque;

	public float _wheelFriction;

	public CarData()
	{
	}

	public CarData(int carIndex, float motorTorque, float gravity, float carMass, float wheelMass, float wheelDampingRate, float suspensionSpring, float suspensionDamper, float suspensionDistance, float suspensionTargetPosition, float carTorque, float frontWheelsTorque, float wheelFriction)
	{
		_carIndex = carIndex;
		_motorTorque = motorTorque;
		_gravity = gravity;
		_carMass = carMass;
		_wheelMass = wheelMass;
		_wheelDampingRate = wheelDampingRate;
		_suspensionSpring = suspensionSpring;
		_suspensionDamper = suspensionDamper;
		_suspensionDistance = suspensionDistance;
		_suspensionTargetPosition = suspensionTargetPosition;
		_carTorque = carTorque;
		_frontWheelsTorque = frontWheelsTorque;
		_wheelFriction = wheelFriction;
	}
}
