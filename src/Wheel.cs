/*
 * Spins a wheel about its local x axis every frame while enabledRotation is set; player wheels
 * scale rotationSpeed by the player vehicle's forward speed, others turn at a fixed rate.
 */
using UnityEngine;
/*
 * Wheel
 * Basic wheel class
 */
 
public class Wheel : MonoBehaviour{
    public bool isPlayerVehicle;
    [HideInInspector]
    public bool enabledRotation;
    bool isLeftSideWheel;
    [HideInInspector]
    public float rotationSpeed = 1000;
    int rotationDir = 1;

    void Start() {
        // A negative local x marks a left wheel, whose spin direction is reversed.
        if (transform.localPosition.x < 0) {
            isLeftSideWheel = true;
            rotationDir = -1;
        }
    }

    void Update () {
        if (enabledRotation) {
            if (isPlayerVehicle) {
                float playerZSpeed = Gamelogic.Instance.gameMode.playerVehicle.speed.z;
                transform.Rotate(playerZSpeed * rotationSpeed * Time.deltaTime * rotationDir, 0, 0);
            }
            else {
                transform.Rotate(rotationSpeed * Time.deltaTime * rotationDir, 0, 0);
            }
        }
	}
}
