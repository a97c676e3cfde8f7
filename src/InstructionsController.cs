/*
 * Pages through instruction screens laid out side by side on a scrolling strip, treating each
 * page's enum value as its position. GoToInstruction hides the old page, fills the new one,
 * decides which arrows to offer and sets a target x from the page's scrollMarker; Update then
 * eases the strip toward that target. In a running game, browsing is limited to the level's own
 * instruction list and a ready button appears after those pages are read. From the menu, every
 * page is reachable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class InstructionsController : MonoBehaviour {
	public float scrollTime = .25f;
	public Button backButton;
	public Button readyButton; //tutorial button
	public Button nextButton;
	public Button previousButton;
	public RectTransform scrollContent;
	public Instruction[] instructions;

	/// <summary>
	/// The ready button being visible is what marks this as the tutorial flow for analytics.
	/// </summary>
	private bool isTutorial {
		get { return readyButton != null && readyButton.gameObject.activeSelf; }
	}

	private Instruction current;
	private Vector3 targetPosition;
	private Vector3 velocity;
	private bool doScroll;
	private bool fastMove;
	private float scrollStartTime;
	/// <summary>
	/// Pages opened since the last enable; OnEnable replaces the list each time.
	/// </summary>
	private List<Instruction> read;

	void OnEnable() {
		readyButton.gameObject.SetActive(false);
		read = new List<Instruction>();
		// The first enable starts from Objective; later enables reopen the last page viewed.
		if(current == null)
			current = GetInstructionByType(InstructionType.Objective);

		// In game, the back button hides and the ready button may appear at once. From the menu,
		// the view jumps to Objective.
		if(GameManager.instance != null) {			
			backButton.gameObject.SetActive(false);
			EnableReadyButton();
		} else {
			GoToInstructionType(InstructionType.Objective);
		}
	}

	void Update() {
		if (doScroll)
			ScrollToInstruction();
	}

	private void OnReadyClicked() {
		AnalyticsManager.InstructionsReady(Director.currentLevel, current, true);
		AudioManager.PlayButtonF();
		GameManager.DoneInstructions();
	}

	/// <summary>
	/// Returns early while the level lists more pages than have been read and the game is not yet
	/// active. With 3 listed types, the button appears when the third distinct page is opened.
	/// Listeners are cleared first so repeated calls leave a single handler.
	/// </summary>
	private void EnableReadyButton () {
		if (Director.currentLevel.instructions != null
		    && Director.currentLevel.instructions.Length > read.Count
		    && !GameManager.isGameActive)
			return;

		readyButton.gameObject.SetActive(true);
		readyButton.onClick.RemoveAllListeners();
		readyButton.onClick.AddListener(() => OnReadyClicked());
	}

	public void ExitInstructionsMainMenu() {
		AnalyticsManager.InstructionsExit(current);
		MenuController.instance.GoToLevels();
	}

	public void NextScreen() {
		AnalyticsManager.InstructionsNext(Director.currentLevel, current, isTutorial);
		AudioManager.PlayButtonE();
		GoToInstruction(1);
	}

	public void PreviousScreen() {
		AnalyticsManager.InstructionsBack(Director.currentLevel, current, isTutorial);
		AudioManager.PlayButtonE();
		GoToInstruction(-1);
	}

	/// <summary>
	/// Turns the target type into a step from the current page; going from page 1 to page 4 is a
	/// delta of 3. fastMove makes the first scroll frame jump straight to the target.
	/// </summary>
	public void GoToInstructionType(InstructionType instructionType) {
		int target = (int)instructionType;
		int currentIndex = (int)current.instructionType;
		int delta = target - currentIndex;
		fastMove = true;
		GoToInstruction(delta);
	}

	private void GoToInstruction(int delta) {
		int index = (int)current.instructionType + delta;
		InstructionType type = (InstructionType) index;
		if(current != null)
			current.gameObject.SetActive(false);

		current = GetInstructionByType(type);
		current.gameObject.SetActive(true);
		current.SetInformation();

		bool showPrevious = current.id > 0;
		bool showNext = current.id < System.Enum.GetValues(typeof(InstructionType)).Length - 1;

		// With time stopped (pause) or no instruction list all pages are browsable; otherwise only
		// neighbours in the level's instruction list are reachable.
		if (GameManager.instance != null && Time.timeScale != 0 && Director.currentLevel.instructions != null) {
			//When in game, you can only go from one instruction screen to another in sequence.
			List<int> sequence = new List<int>();
			// SetInformation is what sets each id, so it runs before collecting. An arrow stays
			// only if the neighbouring id is in the level's list; for a list of 0, 1 and 3, page 1
			// gets previous but no next.
			foreach (InstructionType instruction in Director.currentLevel.instructions) {
				Instruction inst = GetInstructionByType(instruction);
				inst.SetInformation();
				sequence.Add(inst.id);
			}
			sequence.Sort();

			if (!sequence.Contains(current.id-1))
				showPrevious = false;
			if (!sequence.Contains(current.id+1))
				showNext = false;

			// Pages count as read only before the game is active, and each page is recorded once.
			if (!GameManager.isGameActive && !read.Contains(current)) {
				read.Add(current);
				EnableReadyButton();
			}
		}
		
		previousButton.gameObject.SetActive(showPrevious);
		nextButton.gameObject.SetActive(showNext);

		// A real move disables both arrows until the scroll settles. A zero move leaves the strip
		// in place and clears fastMove.
		if (delta != 0) {
			float x = current.scrollMarker;
			targetPosition = new Vector3(x, scrollContent.localPosition.y, 0);
			doScroll = true;

			nextButton.enabled = false;
			previousButton.enabled = false;
		} else {
			fastMove = false;
		}
		// Real time is used so scrolling still runs while timeScale is 0 during pause.
		scrollStartTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Lerps from the current position each frame by the seconds elapsed, a factor that reaches 1
	/// after one second. The scroll counts as arrived within a squared distance of 500 (about 22
	/// units), which re-enables the arrows. fastMove lasts one frame.
	/// </summary>
	private void ScrollToInstruction() {
		float t = Time.realtimeSinceStartup - scrollStartTime;
		float speed = 1;
		float time = fastMove ? 1 : t / speed;

		scrollContent.localPosition = Vector3.Lerp(scrollContent.localPosition, targetPosition, time);
		float sqrDistance = Mathf.Abs((scrollContent.localPosition - targetPosition).sqrMagnitude);
		if (sqrDistance < 500f) {
			doScroll = false;
			
			nextButton.enabled = true;
			previousButton.enabled = true;
		}

		fastMove = false;
	}

	/// <summary>
	/// Linear search by type; returns null when no page has it.
	/// </summary>
	private Instruction GetInstructionByType(InstructionType instructionType) {
		foreach (Instruction instruction in instructions)
			if (instruction.instructionType == instructionType)
				return instruction;

		return null;
	}
}
