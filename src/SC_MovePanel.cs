using UnityEngine;

/// <summary>
/// Contains the code for a horizontal RectTransform element that moves in and out of the screen.
/// </summary>
public class SC_MovePanel : MonoBehaviour
{
    protected RectTransform rect;
    protected float elementWidth;
    protected Vector2 startPosition;

    public KeyCode debugToggleKey;
    public KeyCode debugToggleSnapKey;


    public float fullyOpenedIn_s = 0.25f; // fully open in X seconds.
    protected float moveSpeed = 100;

    protected bool target;
    protected bool moving;
    protected float openX;
    protected float closedX;

    /// <summary>
    /// True means setup is still pending. Setup clears it, so SetupPanel runs once, from Start or
    /// the first SetState, whichever comes first.
    /// </summary>
    protected bool setup = true; // setup happens later than other stuff

    /// <summary>
    /// The serialized state describes where the panel sits in the editor. Open and closed positions
    /// are measured from there.
    /// </summary>
    [SerializeField]
    protected bool isOpen = true;

    public bool IsOpened
    {
        get { return this.isOpen; }
    }

    public bool FullOpen
    {
        get { return this.isOpen && !this.moving; }
    }

    public bool FullClosed
    {
        get { return !this.isOpen && !this.moving; }
    }


    protected virtual void FullyClosed()
    {

    }

    protected virtual void FullyOpened()
    {

    }

    /// <summary>
    /// Set some intnernal variables to ease out the movement process.
    /// </summary>
    protected virtual void SetupPanel()
    {
        this.rect = this.gameObject.GetComponent<RectTransform>();
        this.elementWidth = this.rect.sizeDelta.x;
        this.startPosition = this.rect.anchoredPosition;
        // Example: start x 0, width 300. Starting open gives open 0, closed -300. Starting closed
        // gives closed 0, open 300. Closing always moves left by one width.
        this.openX = this.isOpen ? this.startPosition.x : this.startPosition.x + this.elementWidth;
        this.closedX = this.isOpen ? this.startPosition.x - this.elementWidth : this.startPosition.x;
        
        if(this.isOpen)
        {
            this.FullyOpened();
        }
        else
        {
            this.FullyClosed();
        }
    }


    public virtual void ToggleState(bool snap = false)
    {
        this.SetState(!this.isOpen, snap);
    }

    public virtual void SetState(bool opened, bool snap = false)
    {
        this.Setup(); // will setup if that was not done yet. 

        this.isOpen = opened;

        // Snapping, or a non-positive speed, places the panel at once and fires the end callback
        // in the same call.
        if (snap || this.moveSpeed <= 0)
        {
            this.moving = false;
            if(opened)
            {
                this.FullyOpened();
            }
            else
            {
                this.FullyClosed();
            }
            this.rect.anchoredPosition = new Vector2(opened ? this.openX : this.closedX, this.startPosition.y);
        }
        else
        {
            this.moving = true; // Rest is taken care of in Update Move()
        }
    }


    /// <summary>
    /// Moves the main menu
    /// </summary>
    protected virtual void UpdateMove()
    {
        if (this.moving)
        {
            // Direction follows isOpen. Reversing mid-move continues from the current position
            // instead of jumping.
            float moveAmt = Time.deltaTime * this.moveSpeed * (isOpen ? 1 : -1);
            Vector2 newPos = this.rect.anchoredPosition + new Vector2(moveAmt, 0);
            if (this.isOpen)
            {
                if (newPos.x >= this.openX)
                {
                    newPos.x = this.openX;
                    moving = false;
                    this.FullyOpened();
                }
            }
            else
            {
                if (newPos.x <= this.closedX)
                {
                    newPos.x = this.closedX;
                    moving = false;
                    this.FullyClosed();
                }
            }
            rect.anchoredPosition = newPos;
        }
    }

    protected virtual void RecalcSpeed()
    {
        // Speed is width per opening time. Example: 300 px over 0.25 s gives 1200 px/s.
        this.moveSpeed = this.elementWidth * (1 / this.fullyOpenedIn_s);
    }

    /// <summary>
    /// Setup, with respect to presentation in the editor.
    /// </summary>
    public void Setup()
    {
        if (this.setup)
        {
            this.setup = false;
            this.SetupPanel();
            this.RecalcSpeed();
        }
    }

    /// <summary>
    /// Start function that performs some calculations.
    /// </summary>
    protected virtual void Start()
    {
        this.Setup();
    }


    protected virtual void Update()
    {
        UpdateMove();

        if (Input.GetKeyDown(debugToggleKey))
        {
            this.ToggleState(false);
        }
        else if (Input.GetKeyDown(debugToggleSnapKey))
        {
            this.ToggleState(true);
        }
    }

}
