using UnityEngine;

/// <summary>
/// The editor's palette: ground, enemy and item entries, grouped in capsules of selections.
/// Choosing an entry hands its kind (1 ground, 2 enemies, 3 items), ID and default arguments to the
/// editor; the delete tool hands ID 0 and keeps the kind.
/// </summary>
public class EditorSelectionMenu : MonoBehaviour
{
    [System.Serializable]
    public class ButtonCapsule
    {
        [System.Serializable]
        public class Capsules
        {
            [System.Serializable]
            public class Selection
            {
                public int ID;
                public string args = "n";
                public Transform visual;
                public Modifiers mod = new Modifiers();
            }

            public string name;
            public Selection[] selections = new Selection[0];
        }

        public Capsules[] capsules = new Capsules[0];
    }

    public Editor1 editor;
    public ButtonCapsule groundOptions;
    public ButtonCapsule enemyOptions;
    public ButtonCapsule itemOptions;

    public void SelectGround(int id)
    {
        Select(groundOptions, 1, id);
    }

    public void SelectEnemy(int id)
    {
        Select(enemyOptions, 2, id);
    }

    public void SelectItem(int id)
    {
        Select(itemOptions, 3, id);
    }

    public void SelectDelete()
    {
        editor.placementIndex = 0;
    }

    private void Select(ButtonCapsule options, byte kind, int id)
    {
        foreach (ButtonCapsule.Capsules capsule in options.capsules)
        {
            foreach (ButtonCapsule.Capsules.Selection selection in capsule.selections)
            {
                if (selection.ID == id)
                {
                    editor.canBuild = kind;
                    editor.placementIndex = id;
                    editor.placementArgs = selection.args;
                    return;
                }
            }
        }
    }
}
