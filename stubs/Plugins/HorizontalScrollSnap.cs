// Stands in for the game's customised HorizontalScrollSnap (Unity UI Extensions): a paged, snapping scroll strip.
using System;
using UnityEngine;

/// <summary>
/// Keeps the page count and the current page (0-based, clamped to the pages there are). The game
/// names screens from 1 in focusOnIndex and StartingScreen (focusOnIndex(buttonIndex + 1) for the
/// button on page buttonIndex, StartingScreen = achievedChapter), while FocusedOnIndex gives the
/// 0-based page (page 0 is tier 1). A focus settles at once; FocusedOnIndex is raised when it
/// changes the page. Initialising (Start, ReInit) puts the strip on StartingScreen without raising it.
/// </summary>
public class HorizontalScrollSnap : MonoBehaviour
{
	/// <summary>Screen shown when the strip initialises (1 = first page); set it before Start.</summary>
	public int StartingScreen;

	/// <summary>Page count; when 0 the pages are the children of content.</summary>
	public int Screens;

	/// <summary>Parent of the pages (this object when unset).</summary>
	[SerializeField] private Transform content;

	public event Action<int> FocusedOnIndex;

	private int _currentPage;
	private bool _initialised;
	private bool _raising;

	public int CurrentPage
	{
		get { return _currentPage; }
	}

	void Start()
	{
		if (!_initialised)
		{
			ReInit();
		}
	}

	public void ReInit()
	{
		_initialised = true;
		_currentPage = Clamp(StartingScreen - 1);
	}

	/// <summary>Moves to screen index (1 = first page).</summary>
	public void focusOnIndex(int index)
	{
		if (!_initialised)
		{
			ReInit();
		}
		int page = Clamp(index - 1);
		if (page == _currentPage)
		{
			return;
		}
		_currentPage = page;
		// A listener that focuses again while being told moves the page without a nested event.
		if (_raising || FocusedOnIndex == null)
		{
			return;
		}
		_raising = true;
		try
		{
			FocusedOnIndex(page);
		}
		finally
		{
			_raising = false;
		}
	}

	/// <summary>focusOnIndex, then the callback (when given).</summary>
	public void focusOnIndexOvrr(int index, bool immediate, float speed, Action onFocused)
	{
		focusOnIndex(index);
		if (onFocused != null)
		{
			onFocused();
		}
	}

	private int Clamp(int index)
	{
		int pages = Screens;
		if (pages <= 0)
		{
			foreach (Transform page in content != null ? content : transform)
			{
				pages++;
			}
		}
		return Math.Max(0, Math.Min(index, pages - 1));
	}
}
