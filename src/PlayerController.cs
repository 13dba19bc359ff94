/*
 * Moves the player toward the touch point or mouse point. The aim is offset along the diagonal,
 * and the offset grows as hydration falls. The player wraps at the map limits, plays one of eight
 * directional animations, and picks up branches and bottles. Hydration drains every frame down to
 * a floor of -50. A countdown periodically re-rolls the sign of the offset. Branch count and
 * hydration are written to PlayerPrefs, where PlayerUIController reads them for display.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour {
    [Header("Sounds.")]
    public AudioSource BGM;
    public AudioSource POP;
    public AudioSource POP2;
    public AudioSource DROP;
    [Header("Character.")]
    public float walkingSpeed;

    public float xLimit;
    public float yLimit;
    public int branches;
    [Header("Hidratation.")]
    public float hidratation;
    public float hidratationLossPerSecond;
    public float hidratationErrorMoveFactor;

    public float timeBeforeChangingErrorFactorDirection;
    /// <summary>
    /// Holds the starting countdown length, copied in Start, so the timer can be reset after each
    /// re-roll.
    /// </summary>
    float timeBeforeChangingErrorFactorDirectionReset;

    /// <summary>
    /// Either -1 or +1; it multiplies both x and y, so the aim error always lies on one diagonal.
    /// </summary>
    public int errorFactorDirection;

    /// <summary>
    /// One flag per animation trigger, with at most one set after SetAnimationsFalse, so a trigger
    /// fires only when the direction changes and not every frame.
    /// </summary>
    bool d, dl, l, lu, u, ur, r, rd, i;

    // Use this for initialization
    void Start () {
        SetAnimationsFalse();

        timeBeforeChangingErrorFactorDirectionReset = timeBeforeChangingErrorFactorDirection;

        branches = 0;
        PlayerPrefs.SetInt("Branches", branches);

        PlayerPrefs.SetFloat("Hidratation", hidratation);

        RecalculateError();
    }

    // Update is called once per frame
    void Update () {

        // With no input the target is the current position, the direction is zero, and its
        // normalized value is zero, so the player stays still.
        Vector2 posMouse = transform.position;

        float movingSpeed = walkingSpeed * Time.deltaTime;
        // Touch is checked before the mouse; a touch that has ended or been cancelled falls
        // through to the mouse check.
        if (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary))
        {
            posMouse = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);

            // With a factor of 2, hydration 40 gives 2 * 60 / 100 = 1.2 units of error; full
            // hydration gives 0, and the -50 floor gives 3.
            float error = hidratationErrorMoveFactor * (100 - hidratation) / 100;

            posMouse.x = posMouse.x + error * errorFactorDirection;
            posMouse.y = posMouse.y + error * errorFactorDirection;
        }
        else if (Input.GetMouseButton(0))
        {
            posMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            float error = hidratationErrorMoveFactor * (100 - hidratation) / 100;

            posMouse.x = posMouse.x + error * errorFactorDirection;
            posMouse.y = posMouse.y + error * errorFactorDirection;
        }


        Vector2 pos = transform.position;
        Vector2 direction = new Vector2(posMouse.x - pos.x, posMouse.y - pos.y);
        Vector2 normDirection = direction.normalized;
        



        transform.Translate(normDirection.x * movingSpeed, normDirection.y * movingSpeed, 0);


        pos = transform.position;

        // Crossing a limit mirrors that coordinate to its negative, which places the player at the
        // opposite edge.
        if (transform.position.x < -xLimit || xLimit < transform.position.x)
        {
            pos.x = -pos.x;
        }
        if (transform.position.y < -yLimit || yLimit < transform.position.y)
        {
            pos.y = -pos.y;
        }

        transform.position = pos;

        
        // Converts the target to viewport space and recentres it, so it ranges about -0.5 to 0.5
        // around the screen centre; this value picks the animation.
        Vector2 position = Camera.main.WorldToViewportPoint(posMouse);
        position.x = position.x - 0.5f;
        position.y = position.y - 0.5f;

        if (!Input.GetMouseButton(0) && Input.touchCount == 0)
        {
            // Fires the idle trigger only once per stretch without input.
            if (!i)
            {
                SetAnimationsFalse();
                i = true;
                GetComponent<Animator>().SetTrigger("i");
            }
        }
        else
        {
            ChangeAnimation(position);
        }
        
        //Hidratation
        hidratation -= hidratationLossPerSecond * Time.deltaTime;
        // Floors hydration at -50, which caps the aim error at 1.5 times
        // hidratationErrorMoveFactor.
        if(hidratation < -50)
        {
            hidratation = -50;
        }

        timeBeforeChangingErrorFactorDirection -= Time.deltaTime;
        if(timeBeforeChangingErrorFactorDirection <= 0)
        {
            timeBeforeChangingErrorFactorDirection = timeBeforeChangingErrorFactorDirectionReset;
            RecalculateError();
        }

        PlayerPrefs.SetFloat("Hidratation", hidratation);
	}

    void ChangeAnimation(Vector2 position)
    {
        // Doubling maps the range to about -1..1. For example, (0.3, 0.2) becomes (0.6, 0.4),
        // which falls in the ur band. Where bands overlap, the earlier branch wins. A point in no
        // band keeps the current animation.
        float positionX = position.x * 2;
        float positionY = position.y * 2;

        if (positionX > 0 && (-0.25f < positionY && positionY < 0.25f) && !r)
        {
            SetAnimationsFalse();
            r = true;
            GetComponent<Animator>().SetTrigger("r");
        }
        else if (positionX > 0 && (0.25f < positionY && positionY < 0.75f) && !ur)
        {
            SetAnimationsFalse();
            ur = true;
            GetComponent<Animator>().SetTrigger("ur");
        }
        else if ((-0.25f < positionX && positionX < 0.25f) && positionY > 0 && !u)
        {
            SetAnimationsFalse();
            u = true;
            GetComponent<Animator>().SetTrigger("u");
        }
        else if ((positionX < 0) && (0.25f < positionY && positionY < 0.75f) && !lu)
        {
            SetAnimationsFalse();
            lu = true;
            GetComponent<Animator>().SetTrigger("lu");
        }
        else if (positionX < 0 && (-0.25f < positionY && positionY < 0.25f) && !l)
        {
            SetAnimationsFalse();
            l = true;
            GetComponent<Animator>().SetTrigger("l");
        }
        else if(positionX < 0 && (-0.75f < positionY && positionY < -0.25f) && !dl)
        {
            SetAnimationsFalse();
            dl = true;
            GetComponent<Animator>().SetTrigger("dl");
        }
        else if((-0.25f < positionX && positionX < 0.25f) && positionY < 0 && !d)
        {
            SetAnimationsFalse();
            d = true;
            GetComponent<Animator>().SetTrigger("d");
        }
        else if(positionX > 0 && (-0.75f < positionY && positionY < -0.25f) && !rd)
        {
            SetAnimationsFalse();
            rd = true;
            GetComponent<Animator>().SetTrigger("rd");
        }
    }

    void SetAnimationsFalse()
    {
        d = false; dl = false; l = false; lu = false; u = false; ur = false; r = false; rd = false; i = false;
    }

    void RecalculateError()
    {
        // Picks -1 or +1 with equal odds.
        errorFactorDirection = Random.Range(-1f, 1f) < 0 ? -1 : 1;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Branch"))
        {
            branches++;
            POP.PlayOneShot(POP.clip);
            PlayerPrefs.SetInt("Branches", branches);
            // Network.Destroy removes the pickup for every connected peer, not just locally.
            Network.Destroy(other.gameObject);
        }
        else if (other.CompareTag("Bottle"))
        {
            hidratation = 100f;

            PlayerPrefs.SetFloat("Hidratation", hidratation);

            POP2.PlayOneShot(POP2.clip);
            Network.Destroy(other.gameObject);
        }
        else if(other.CompareTag("BurningMan"))
        {
            BurningManController bmc = other.GetComponent<BurningManController>();

            // Hands over every carried branch at once, then refreshes the sprite from the new
            // total.
            bmc.amountBranches += branches;

            branches = 0;
            PlayerPrefs.SetInt("Branches", branches);
            bmc.SetNewState();
        }
        else if(other.CompareTag("Hole"))
        {
            // Falling in a hole respawns the player at a fixed point and resets both branches and
            // hydration.
            transform.position = new Vector3(0f, -1f, 0f);
            branches = 0;
            hidratation = 100;

            DROP.PlayOneShot(DROP.clip);

            PlayerPrefs.SetInt("Branches", branches);
            PlayerPrefs.SetFloat("Hidratation", hidratation);
        }
    }

    private void OnEnable()
    {
        // Background music starts whenever this component is enabled.
        BGM.Play();
    }
}
