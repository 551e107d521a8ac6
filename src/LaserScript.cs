/*
 * Moves a projectile each fixed step along dir at speed units per second, halted while the game is
 * paused. It destroys the projectile once its collider bounds lie wholly past an edge, comparing
 * position against 0, Screen.width and Screen.height.
 */
using UnityEngine;

public class LaserScript : MonoBehaviour
{
    public float speed;
    public float damage;
    public Vector2 dir;
    public bool aoe;
    public float distMaxAoe;

    public bool isInactive;

    void Awake() {
        ConfigManager.Instance.fixScale(transform);
    }

    void Start() {
        // Normalizing once makes speed the real speed whatever length dir was given; a zero dir
        // stays zero, so the laser does not move.
        dir.Normalize();
    }

    void FixedUpdate() {
        if(GameManagerScript.Instance.pause)
            return;
        transform.position += new Vector3(dir.x, dir.y, 0) * speed * Time.fixedDeltaTime;
        
        if (transform.position.y - GetComponent<Collider>().bounds.size.y / 2f >= Screen.height) {
            Destroy(this.gameObject);
        }
        
        else if (transform.position.y + GetComponent<Collider>().bounds.size.y / 2f <= 0) {
            Destroy(this.gameObject);
        }
        
        else if (transform.position.x - GetComponent<Collider>().bounds.size.x / 2f >= Screen.width) {
            Destroy(this.gameObject);
        }
        
        else if (transform.position.x + GetComponent<Collider>().bounds.size.x / 2f <= 0) {
            Destroy(this.gameObject);
        }
    }


}
