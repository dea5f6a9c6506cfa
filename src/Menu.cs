using UnityEngine;
using UnityEngine.UI;




/// <summary>
/// Animated menu panel; the Animator bool "IsOpen" drives open and close, and input is enabled only
/// while the "Open" state plays.
/// </summary>
public class Menu : MonoBehaviour
{
	Animator _animator;
    CanvasGroup _canvasGroup;
    
	public bool HidesTopBar,HidesGarage;


    bool _isOnBackground;
    public System.Action OnAnimationEnded;

    public Animator animator
    {
        get { return _animator; }
        set { _animator = value; }
    }


    public CanvasGroup canvasGroup
    {
        get {return _canvasGroup;}
    }

	public bool isOnBackground {
		get {return _isOnBackground;}
		set {_isOnBackground = value;}
	}

    public bool IsOpen {
        get {
            if(_animator)
                return _animator.GetBool ("IsOpen");

            return false;
        }
		// The setter fetches the Animator itself, so IsOpen can be set before Awake has run.
		set {
            if(_animator == null)
            {
                _animator = GetComponent<Animator>();
            }

            if (_animator)
                _animator.SetBool ("IsOpen", value);
            // A menu closed and switched off at once (the GoTo methods) never reaches an Update
            // with IsOpen false, so closing here re-arms OnMenuActivated for its next opening.
            if (!value)
                isActive = false;
		}
    }

    

    public virtual  void  Awake()
    {
        _animator = GetComponent<Animator>();
        _canvasGroup = GetComponent<CanvasGroup>();


        // Stretches the panel one unit past each edge of its parent.
        var rect = GetComponent<RectTransform>();
        rect.offsetMin = new Vector2(-1, -1);
        rect.offsetMax = new Vector2(1, 1);

        // Menus start hidden; they are shown by setting IsOpen, and OnMenuActivated re-enables the
        // object.
        gameObject.SetActive(false);
        
    }

    public virtual  void  initialize()
    {
        var rect = GetComponent<RectTransform>();
        rect.offsetMin = new Vector2(-1, -1);
        rect.offsetMax = new Vector2(1, 1);

    }

    bool isActive;
	public virtual void  Update()
    {
		if(_animator==null)
			return;

        //check state
       
        if (_isOnBackground) {
			_canvasGroup.blocksRaycasts = _canvasGroup.interactable = false;
        }else  if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Open"))
        {
            _canvasGroup.blocksRaycasts = _canvasGroup.interactable = true;
        }
        else {
			_canvasGroup.blocksRaycasts = _canvasGroup.interactable = false;
        }


        //check for activation / deactivation
        if (IsOpen)
        {
            // OnMenuActivated fires once per change of IsOpen from false to true, not every frame.
            if (isActive == false)
            {
                isActive = true;
                OnMenuActivated();
            }

        }
        else if (isActive)
        {
            isActive = false;
        }
        
    }

    /// <summary>
    /// called when this menu is told to close down (via classname.IsOpen=false)   
    /// </summary>
    /// <param name="callback">when done do call callback</param>
    public virtual void menuWillClose(System.Action callback)
    {
        callback();
    }

    public virtual void OnMenuActivated()
    {
        if (!_canvasGroup.gameObject.activeInHierarchy)
        {
            _canvasGroup.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// hooked to unity animation; raises OnAnimationEnded when the closed state plays its first frame
    /// </summary>
    public void AnimationFirstFrame()
    {

        //if we are playing the close
        if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Closed"))
        {
            if (OnAnimationEnded != null)
                OnAnimationEnded();
        }

    }

    /// <summary>
    /// hooked to unity animation; raises OnAnimationEnded when the open state plays its last frame
    /// </summary>
    public void AnimationLastFrame()
    {
        //if we are playing the open
        if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Open"))
        {
            if (OnAnimationEnded != null)
                OnAnimationEnded();
        }
    }

}
