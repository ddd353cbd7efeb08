/*
 * Builds the game's scene in code and returns the GameManager with its fields filled. It makes the
 * service objects first, then five canvases, all hidden, whose buttons call GameManager or the ads
 * helper, then the dice and throw pieces, and last the prefabs and named audio clips. Build
 * empties GameObject.scene first, and each prefab is taken back out of it so that Loop neither
 * updates nor prints it. Each button is an Image object named after its label, carrying a Button
 * and a child Text with the same label, and Loop matches typed lines against that text.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Creates the objects that the game's scene held, sets GameManager's public fields and wires each
/// button the way the scene did. Children are added in the order GameManager's indexes need.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Each row is a dino name followed by its animation clips. Row order fixes both the 0-based
    /// index in dinosPrefab and the 1-based number a dino button passes: the VELOCIRAPTOR button
    /// passes 2, and its prefab is dinosPrefab[1].
    /// </summary>
    static readonly string[][] dinos =
    {
        new[] { "trex", "idle", "run", "bite", "die" },
        new[] { "velociraptor", "idle", "run", "bite", "die" },
        new[] { "stegosaurus", "idle", "run", "swing2", "die" },
        new[] { "ankylosaurus", "idle", "run", "swing", "die" },
        new[] { "triceratops", "idle", "run", "attack", "die" },
        new[] { "spinosaurus", "idle", "run", "bite", "die" },
        new[] { "allosaurus", "idle", "run", "bite", "die" },
        new[] { "brontosaurus", "idle", "walk", "bite_or_attack", "die" },
    };

    public static GameManager Build()
    {
        // Emptying the scene first means a second Build doesn't leave the previous objects running
        // beside the new ones.
        GameObject.scene.Clear();
        new GameObject("SaveInfo").AddComponent<SaveInfo>();
        UnityAdsHelper ads = new GameObject("UnityAdsHelper").AddComponent<UnityAdsHelper>();
        GameObject network = new GameObject("NetworkManager");
        network.AddComponent<NetworkManager>();
        // The discovery component sits on the same object as the manager and the HUD, and the HUD
        // is handed that instance.
        network.AddComponent<NetworkManagerHUD_Custom>().networkDiscovery = network.AddComponent<MyNetworkDiscovery>();

        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        game.mainCamera = new GameObject("Main Camera").AddComponent<Camera>();

        // Every canvas starts disabled, so Loop.Show lists no canvas and no buttons are found by
        // Loop.Command until something enables one.
        game.titleUICanvas = MakeCanvas("title", false);
        // Loop.Command skips buttons that are not interactable, so typing "start" prints "nothing
        // to press" until this flag is set true.
        MakeButton("START", game.titleUICanvas.transform, game.startButtonFunc).interactable = false;
        MakeButton("MORE GAMES 1", game.titleUICanvas.transform, game.OtherGameButtonFunc);
        MakeButton("MORE GAMES 2", game.titleUICanvas.transform, game.OtherGameButtonFunc2);
        // This button calls the ads helper directly, not GameManager.
        MakeButton("WATCH AD", game.titleUICanvas.transform, ads.ShowPenaltyAd);

        game.modeUICanvas = MakeCanvas("mode", false);
        MakeText("hint", "SELECT YOUR DINO", game.modeUICanvas.transform);
        MakeButton("SINGLE", game.modeUICanvas.transform, game.singleButtonFunc);
        MakeButton("MULTI", game.modeUICanvas.transform, game.multiButtonFunc);
        // The same eight dino buttons are built again under the multi canvas. Loop.Command takes
        // the first match among shown canvases, so the duplicate labels only clash when both
        // canvases are shown.
        MakeDinoButtons(game, game.modeUICanvas.transform);

        game.multiUICanvas = MakeCanvas("multi", false);
        game.multiUIInfoText = MakeText("info", string.Empty, game.multiUICanvas.transform);
        game.multiLeftDinoButton = MakeButton("LEFT", game.multiUICanvas.transform, game.multiLeftDinoButtonFunc);
        game.multiRightDinoButton = MakeButton("RIGHT", game.multiUICanvas.transform, game.multiRightDinoButtonFunc);
        game.multiGoButton = MakeButton("GO", game.multiUICanvas.transform, game.multiGoButtonFunc);
        game.multiWaitImage = MakeImage("waiting", game.multiUICanvas.transform);
        game.multiWaitImage.gameObject.SetActive(false);
        game.multiDinoSideImage = MakeImage("side", game.multiUICanvas.transform);
        // With alpha 0, Loop.Describe reports this image as "(hidden)" until its color changes.
        game.multiDinoSideImage.color = new Color { a = 0f };
        MakeDinoButtons(game, game.multiUICanvas.transform);

        game.playUICanvas = MakeCanvas("play", false);
        // Disabled images and texts still get a line from Loop.Describe, reading "(hidden)".
        MakeImage("left throw", game.playUICanvas.transform).enabled = false;
        MakeImage("right throw", game.playUICanvas.transform).enabled = false;
        MakeText("round", "ROUND 1", game.playUICanvas.transform);
        MakeText("result", string.Empty, game.playUICanvas.transform).enabled = false;
        MakeButton("FIGHT", game.playUICanvas.transform, game.fightAttackButtonFunc);
        // The left and right panels get separate callbacks, each fired by its own health bar.
        game.leftPlayerInfo = MakePanel("left player", game.playUICanvas.transform, game.updateLeftValue);
        game.rightPlayerInfo = MakePanel("right player", game.playUICanvas.transform, game.updateRightValue);

        game.exitUICanvas = MakeCanvas("exit", false);
        MakeText("question", "LEAVE THE MATCH?", game.exitUICanvas.transform);
        MakeButton("YES", game.exitUICanvas.transform, game.exitPopupYesFunc);
        MakeButton("NO", game.exitUICanvas.transform, game.exitPopupNoFunc);

        // With no parent, these pieces are scene roots rather than part of any canvas.
        game.dice6LeftObject = MakePiece("dice6 left", false);
        game.dice6RightObject = MakePiece("dice6 right", false);
        game.dice12LeftObject = MakePiece("dice12 left", false);
        game.dice12RightObject = MakePiece("dice12 right", false);
        // Five throw pieces named "throw 1" to "throw 5" sit at array indexes 0 to 4. Only these
        // have RPSRollFlag set.
        game.RPSRolls = Enumerable.Range(1, 5).Select(i => MakePiece("throw " + i, true)).ToArray();

        game.dinosPrefab = dinos.Select(clips =>
        {
            GameObject dino = new GameObject(clips[0]);
            // The clips keep the row's order after the name, so brontosaurus gets idle, walk,
            // bite_or_attack, die.
            dino.AddComponent<Animation>().clips.AddRange(clips.Skip(1));
            return MakePrefab(dino);
        }).ToArray();
        game.lighteningEffectPrefab = MakePrefab(new GameObject("lightning"));
        GameObject fire = new GameObject("fire");
        fire.AddComponent<MoveFireAttack>();
        // A fire prefab is out of the scene, so its MoveFireAttack gets no Start or Update until a
        // copy is instantiated.
        game.fireEffectPrefab = MakePrefab(fire);

        game.mainTrexRoar = new AudioClip { name = "trex roar" };
        game.startToFight = new AudioClip { name = "start to fight" };
        game.lightSound = new AudioClip { name = "lightning" };
        game.fireSound = new AudioClip { name = "fire" };
        game.pointSound = new AudioClip { name = "point" };
        return game;
    }

    static T Make<T>(string name, Transform parent) where T : Component, new()
    {
        GameObject made = new GameObject(name);
        // A null parent leaves the object at the top level, as the canvases and pieces need.
        if (parent != null)
            made.transform.SetParent(parent);
        return made.AddComponent<T>();
    }

    static Canvas MakeCanvas(string name, bool shown)
    {
        Canvas canvas = Make<Canvas>(name, null);
        canvas.enabled = shown;
        return canvas;
    }

    static Text MakeText(string name, string text, Transform parent)
    {
        Text made = Make<Text>(name, parent);
        made.text = text;
        return made;
    }

    static Image MakeImage(string name, Transform parent)
    {
        return Make<Image>(name, parent);
    }

    static Button MakeButton(string label, Transform parent, Action click)
    {
        Image image = MakeImage(label, parent);
        Button button = image.gameObject.AddComponent<Button>();
        // Loop reads the first child Text as the button's label. Loop.Describe skips this Text and
        // the button's Image, so each button shows as one "button X" line.
        MakeText(label + " label", label, image.transform);
        button.onClick.AddListener(click);
        return button;
    }

    static void MakeDinoButtons(GameManager game, Transform canvas)
    {
        ScrollRect scroll = Make<ScrollRect>("dinos", canvas);
        for (int i = 1; i <= dinos.Length; i++)
        {
            // The copy gives each lambda its own value. Capturing i would share one variable, and
            // every button would pass 9, the value i has when the loop ends.
            int number = i;
            // Labels are upper-case, such as TREX, but Loop.Command compares without case, so
            // typing "trex" also works.
            MakeButton(dinos[i - 1][0].ToUpper(), scroll.transform, () => game.selectDinoButtonFunc(number));
        }
    }

    /// <summary>
    /// Texts name, record and health, then the photo as the second image, then the health bar.
    /// </summary>
    static GameObject MakePanel(string name, Transform canvas, Action healthChanged)
    {
        Image panel = MakeImage(name, canvas);
        MakeText(name + " name", string.Empty, panel.transform);
        MakeText(name + " record", string.Empty, panel.transform);
        MakeText(name + " health", "10", panel.transform);
        MakeImage(name + " photo", panel.transform);
        Slider bar = Make<Slider>(name + " bar", panel.transform);
        // The value is set before the listener is added. The change from 0 to 10 fires
        // onValueChanged with no listener attached, so healthChanged is not called during Build.
        bar.value = 10;
        bar.onValueChanged.AddListener(healthChanged);
        return panel.gameObject;
    }

    static GameObject MakePiece(string name, bool rockPaperScissors)
    {
        SpinObject piece = Make<SpinObject>(name, null);
        piece.RPSRollFlag = rockPaperScissors;
        return piece.gameObject;
    }

    /// <summary>
    /// A prefab is kept out of the running scene until it is instantiated.
    /// </summary>
    static GameObject MakePrefab(GameObject prefab)
    {
        // Loop runs and prints only what is in GameObject.scene. Instantiated copies, whose names
        // end in "(Clone)", are printed with their position.
        GameObject.scene.Remove(prefab);
        return prefab;
    }
}
