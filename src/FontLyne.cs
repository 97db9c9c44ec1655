/*
 * Keeps a UILabel's font size in step with the root UIUtil's grid. Once UIUtil reports its custom
 * grid is set up, UpdateFont sizes the label from a per-pixel world unit length, scaled by the
 * chosen FontSize, and pre-requests common glyphs at that size. The label is hidden while the Grid
 * camera's orthographic zoom animates and is resized after the zoom ends. Start and UpdateFont
 * retry the UIUtil lookup in case the root had none at Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FontLyne : MonoBehaviour {

    public enum FontSize {
        Tiny = 0,
        Small,
        Medium,
        Large,
    }
    public FontSize fontSize = FontSize.Medium;

    /// <summary>
    /// Indexed by FontSize, so its order must match the enum; the same index picks the font from
    /// GameView.
    /// </summary>
    public static readonly float[] fontSizeScales = { 0.2F, 0.4F, 0.5F, 1.0F };
	private UIUtil _UIutil;
    private UILabel _Label;
	public bool do_windows_offset = true;
	private bool _correct_font_set = false;

	private IntVector2 customGrid = new IntVector2(4, 8);
	private HashSet<int> _requested_size = new HashSet<int>();

	void Awake() {
        _Label = GetComponent<UILabel>();
		_UIutil = transform.root.GetComponent<UIUtil>();
		if (_UIutil != null) {
			if (_UIutil.IsCustomGridSetUp) {
				OnSizesSetup();
			}
			else {
				_UIutil.EventSizesSetUp += OnSizesSetup;
			}
		}

        _Label.enabled = true;
		_Label.alpha = 1.0F;
		_Label.overflowMethod = UILabel.Overflow.ResizeFreely;
		_Label.keepCrispWhenShrunk = UILabel.Crispness.Always;
		
		
		if (!_correct_font_set) {
			_Label.trueTypeFont = GameView.Instance.avaliable_fonts[(int)fontSize];
			_correct_font_set = true;
		}

		// Snaps the position to whole units and then adds half a unit on both axes, so (10.3, 4.8)
		// becomes (10.5, 5.5).
		if (GameView.Instance.offsetForWindows && do_windows_offset) {
			Vector3 pos = transform.localPosition;

			pos.x = Mathf.RoundToInt(pos.x);
			pos.y = Mathf.RoundToInt(pos.y);

			pos += new Vector3(0.5F, 0.5F, 0.0F);
			transform.localPosition = pos;
		}
	}

	private void OnEnable() {
		if (Grid.Exists) {
			Grid.Instance.EventOnCameraOrthAnimStart += OnOrthStart;
			Grid.Instance.EventOnCameraOrthAnimComplete += OnOrthComplete;
		}
	}

	private void OnDisable() {
		if (Grid.Exists) {
			Grid.Instance.EventOnCameraOrthAnimStart -= OnOrthStart;
			Grid.Instance.EventOnCameraOrthAnimComplete -= OnOrthComplete;
		}
		// No longer told when a zoom ends, the label is shown again for its next enable.
		_Label.enabled = true;
	}

	void Start() {
		if (_UIutil == null) {
			_UIutil = transform.root.GetComponent<UIUtil>();
			if (_UIutil != null) {
				if (_UIutil.IsCustomGridSetUp) {
					OnSizesSetup();
				}
				else {
					_UIutil.EventSizesSetUp += OnSizesSetup;
				}
			}
		}
	}

	private void OnSizesSetup() {
		UpdateFont();
	}

	private void OnOrthStart() {
		_Label.enabled = false;
	}

	/// <summary>
	/// Example: Medium (scale 0.5) with a 30-unit pixel size gives a font size of 15.
	/// </summary>
	public static int GetFontSize(FontSize a_fontSize, float pixel_world_unit_size) {
		return Mathf.RoundToInt(pixel_world_unit_size * fontSizeScales[(int)a_fontSize]);
	}

	public void UpdateFont() {

		if (_UIutil == null) {
			_UIutil = transform.root.GetComponent<UIUtil>();
			if (_UIutil != null) {
				if (_UIutil.IsCustomGridSetUp) {
					OnSizesSetup();
				}
				else {
					_UIutil.EventSizesSetUp += OnSizesSetup;
				}
			}
		}

		if (!_correct_font_set) {
			_Label.trueTypeFont = GameView.Instance.avaliable_fonts[(int)fontSize];
			_correct_font_set = true;
		}

        float size = _UIutil.PixelWorldUnitLen;

		// No size is applied before the custom grid exists; OnSizesSetup calls back here later.
		if (_UIutil.IsCustomGridSetUp) {
            size = _UIutil.GetPixelWorldUnitSize(customGrid);
        }
        else {
            return;
        }

        _Label.fontSize = GetFontSize(fontSize, size);
        _Label.AssumeNaturalSize();
		if (_Label.hasBoxCollider) {
			_Label.ResizeCollider();
		}

		// Glyphs are requested once per font size; the set skips sizes already requested.
		if (!_requested_size.Contains(_Label.fontSize)) {
			_Label.trueTypeFont.RequestCharactersInTexture("ABCDEFGHIJKLMNOPQRSTUV abcdefghijklmnopqrstuv 0123456789", _Label.fontSize);
			_requested_size.Add(_Label.fontSize);
		}
    }

	private IEnumerator StaggerUpdate() {
		// Waits 0 or 1 frames, since the integer Random.Range excludes its maximum, so labels do
		// not all resize on the same frame.
		int frames = Random.Range(0, 2);
		for (int i = 0; i < frames; ++i) {
			yield return new WaitForEndOfFrame();
		}
		_Label.enabled = true;
		UpdateFont();
	}
	
	private void OnOrthComplete() {
		// Hosting the coroutine on another object means it does not depend on this object's active
		// state.
		StaticGameObject.Instance.StartCoroutine(StaggerUpdate());
    }

} // FontLyne
