/*
 * Drives a four-column symbol code entry screen. The arrow buttons cycle each column through
 * UnlockCode A to D in a fixed, wrapping order and update that column's icon; the use button
 * disables itself and sends the code dictionary to DataManager.CheckCode. The callback only stores
 * the result in static fields and raises a flag, and Update acts on it in its next frame by
 * opening the levels screen or showing a localized error. All state is static and reaches the
 * scene through the instance set in Awake, which Reset and the icon updates depend on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CodeEntryController : MonoBehaviour
{
    private enum Direction { Up, Down }

    public GameObject codeScreen;
    public GameObject showAd;
    public GameObject errorScreen;
    public Text errorMessage;
    public Image[] columnIcons;
    public Sprite[] iconTypes;
    public Button readyButton;
    public static LevelInfo unlockTarget;

    /// <summary>
    /// Maps the zero-based column index to the chosen symbol; this dictionary is what CheckCode
    /// receives.
    /// </summary>
    private static Dictionary<int, UnlockCode> code;
    private static List<UnlockCode> codeOrder;
    private static CodeEntryController instance;
    /// <summary>
    /// Indexed by the error code from CheckCode, with index 0 holding the success text; the French
    /// array must keep the same order.
    /// </summary>
    private static string[] errorMessages = new string[] { "Success!", "Unable to connect to the internet.", "Incorrect code.", "You have already redeemed this code." };
    private static string[] errorMessagesFR = new string[] { "Succès!", "Connexion à Internet impossible.", "Code erroné.", "Vous avez déjà échangé ce code." };
    private static int errorCode;
    /// <summary>
    /// The callback only writes these flags, and Update applies them in its next frame.
    /// </summary>
    private static bool dirtyState = false;
    private static bool codeResult = false;

    private void Awake()
    {
        instance = this;
        Reset();
    }

    private void OnEnable()
    {
        // Awake runs first and sets instance, so each later re-enable resets the columns to A to D
        // and clears any pending result, including one that arrived while the screen was disabled.
        if (instance != null)
        {
            Reset();
        }
    }

    private void Update()
    {
        if (dirtyState == true)
        {
            readyButton.interactable = true;
            HandleCodeResult(codeResult);
        }
    }

    public void OnUpArrowPressed(int columnID)
    {
        AlterCode(columnID, Direction.Up);
    }

    public void OnDownArrowPressed(int columnID)
    {
        AlterCode(columnID, Direction.Down);
    }

    public void OnUseCodePressed()
    {
        readyButton.interactable = false;

        // The callback reports success and an error index that ShowErrorScreen later uses to pick
        // a message.
        DataManager.CheckCode(code, (successful, error) =>
        {
            dirtyState = true;
            codeResult = successful;
            errorCode = error;
            readyButton.interactable = true;
        });
    }

    private static void Reset()
    {
        // codeOrder fixes the cycling order of the symbols; Reset uses instance.columnIcons
        // through AssignCode, so it needs instance to be set first.
        codeOrder = new List<UnlockCode> { UnlockCode.A, UnlockCode.B, UnlockCode.C, UnlockCode.D };
        code = new Dictionary<int, UnlockCode>()
        {
            {0, UnlockCode.A},
            {1, UnlockCode.B},
            {2, UnlockCode.C},
            {3, UnlockCode.D}
        };

        AssignCode(0, UnlockCode.A);
        AssignCode(1, UnlockCode.B);
        AssignCode(2, UnlockCode.C);
        AssignCode(3, UnlockCode.D);

        dirtyState = false;
        codeResult = false;
    }

    private static void AlterCode(int columnID, Direction direction)
    {
        // Button column IDs are one-based while the dictionary and icon array are zero-based, so
        // column 1 edits key 0.
        columnID -= 1;
        UnlockCode unlockCode = GetNextCode(columnID, direction);
        AssignCode(columnID, unlockCode);
    }

    private static void AssignCode(int columnID, UnlockCode unlockCode)
    {
        code[columnID] = unlockCode;
        Image icon = instance.columnIcons[columnID];
        Sprite iconType = GetIcon(unlockCode);
        icon.sprite = iconType;
    }

    private static Sprite GetIcon(UnlockCode unlockCode)
    {
        // Uses the enum's integer value as the array index, so iconTypes must be ordered like
        // UnlockCode.
        return instance.iconTypes[(int)unlockCode];
    }

    private static void HandleCodeResult(bool successful)
    {
        // The flag is cleared before acting so each result is handled only once.
        dirtyState = false;

        if (successful)
        {
            MenuController.GoToScreen(Screens.Levels);
        }
        else
        {
            instance.ShowErrorScreen();
        }
    }

    public void ShowErrorScreen()
    {
        // Every language other than English falls back to the French messages.
        string[] messages = DataManager.language == Language.English ? errorMessages : errorMessagesFR;
        errorMessage.text = messages[errorCode].ToUpper();
        errorScreen.SetActive(true);
    }

    public void HideErrorScreen()
    {
        errorScreen.SetActive(false);
    }

    public void HideCTA()
    {
        showAd.SetActive(false);
        codeScreen.SetActive(true);
    }

    private static UnlockCode GetNextCode(int columnID, Direction direction)
    {
        UnlockCode activeCode = code[columnID];
        int index = codeOrder.IndexOf(activeCode);

        // Steps are wrapped at both ends: from D, Up gives index 4, which wraps to 0 (A); from A,
        // Down gives -1, which wraps to 3 (D).
        index = (direction == Direction.Up) ? index + 1 : index - 1;

        if (index >= codeOrder.Count)
        {
            index = 0;
        }
        else if (index < 0)
        {
            index = codeOrder.Count - 1;
        }

        return codeOrder[index];
    }
}
