/*
 * Drives a particle system's emission rate from the Player car's speed once the Timer's
 * distancePlayer exceeds 0.18; emission starts at zero.
 */
using UnityEngine;

public class VelocityParticlesController : MonoBehaviour {
    private CarControl _carControl;

    private ParticleSystem _PS;

    private timerScript tScript;

    private void Awake() {
        var carObj = GameObject.FindGameObjectWithTag("Player");
        if (carObj) {
            _carControl = carObj.GetComponent<CarControl>();
        }

        tScript = GameObject.FindGameObjectWithTag("Timer").GetComponent<timerScript>();
    }

    void Start() {
        _PS = GetComponent<ParticleSystem>();
        _PS.emissionRate = 0;
    }

    void Update() {
        if (tScript.distancePlayer > 0.18f) {
            // Below 50 the rate is speed minus 20, from 50 up speed minus 40, e.g. 45 gives 25 and
            // 60 gives 20.
            if(_carControl.Speed < 50) {
                _PS.emissionRate = _carControl.Speed - 20;
            }
            else {
                _PS.emissionRate = _carControl.Speed - 40;
            }
        }
    }
}
