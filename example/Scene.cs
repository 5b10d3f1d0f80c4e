// The start's scene: what Unity's scene and prefabs would hold, built in code. Every object that
// the scripts find or hold, under the names they use; the art is blank, named placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Most objects built here are looked up by name in the scripts, so renaming or moving a child
/// breaks the matching Find, as with PlayPanel's Time, GoalText, Power, Tip, BuffIcons and
/// FireButton.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Build gives GameManager one flag sprite per name, at the same index.
    /// </summary>
    static readonly string[] teamNames = { "中国", "日本", "韩国", "巴西", "德国", "阿根廷" };

    /// <summary>
    /// These are static and shared with RoleObject. Build and Prefabs fill them before any role is
    /// made, and a later Load overwrites them.
    /// </summary>
    static GameObject buffImagePrefab;
    static GameObject cloudPrefab;
    static Texture[] shirtTextures;

    /// <summary>Resets the engine and loads the scene, saving into saveDir.</summary>
    public static void Load(string saveDir)
    {
        // Build is handed to LoadScene rather than called here, after the save folder has been
        // set.
        Engine.Reset();
        Application.persistentDataPath = saveDir;
        Engine.LoadScene(Build);
    }

    /// <summary>
    /// SetParent with false keeps the local position instead of the world one. Children added later
    /// under an inactive object are hidden with it.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null)
            g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Makes n blank assets named prefix plus an index from 0: prefix x with n 3 gives x0, x1 and
    /// x2.
    /// </summary>
    static T[] Art<T>(string prefix, int n) where T : Object, new()
    {
        var art = new T[n];
        for (int i = 0; i < n; i++)
            art[i] = new T { name = prefix + i };
        return art;
    }

    static Text Txt(Transform parent, string name, string text = "")
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(Transform parent, string name)
    {
        return Obj(name, parent).AddComponent<Image>();
    }

    /// <summary>
    /// Every button also carries an Image, which has no sprite here.
    /// </summary>
    static Button Btn(Transform parent, string name)
    {
        GameObject g = Obj(name, parent);
        g.AddComponent<Image>();
        return g.AddComponent<Button>();
    }

    /// <summary>
    /// Builds name/Viewport/Content and returns Content, the object holding the GridLayoutGroup.
    /// The callers in this file ignore the return.
    /// </summary>
    static Transform Scroll(Transform parent, string name)
    {
        Transform content = Obj("Content", Obj("Viewport", Obj(name, parent).transform).transform).transform;
        content.gameObject.AddComponent<GridLayoutGroup>();
        return content;
    }

    static Toggle Tgl(Transform parent, string name, bool on)
    {
        Toggle t = Obj(name, parent).AddComponent<Toggle>();
        t.isOn = on;
        return t;
    }

    /// <summary>
    /// Each call makes a new controller. The state index matches Ball.PlayerShoot's status values:
    /// 1 Left and 4 TurnLeft bend a kick left, and 2 Right and 5 TurnRight bend it right.
    /// </summary>
    static AnimatorController RoleAnimation()
    {
        var c = new AnimatorController { parameter = "PlayerStatus" };
        string[] states = { "Idle", "Left", "Right", "Fall", "TurnLeft", "TurnRight" };
        for (int i = 0; i < states.Length; i++)
            c.states[i] = states[i];
        c.triggers["Shoot"] = ("Shoot", 0.15f);
        return c;
    }

    /// <summary>
    /// A body is an Animator using the given controller, two skinned-mesh children, and a Hair
    /// whose eight slots all start inactive.
    /// </summary>
    static Hair Body(Transform parent, string name, AnimatorController anim)
    {
        GameObject b = Obj(name, parent);
        b.AddComponent<Animator>().controller = anim;
        Obj("duanku", b.transform).AddComponent<SkinnedMeshRenderer>();
        Obj("duanxiu", b.transform).AddComponent<SkinnedMeshRenderer>();
        Hair hair = Obj("Hair", b.transform).AddComponent<Hair>();
        hair.hairs = new GameObject[8];
        for (int i = 0; i < 8; i++)
            hair.hairs[i] = Obj("hair" + i, hair.transform, false);
        return hair;
    }

    /// <summary>A role: body/0..2, BallDetector, six mirror bodies and seven hair slots.</summary>
    static GameObject RoleObject(string name, bool active = true)
    {
        // One controller per role, shared by all nine of its bodies: three under body and one in
        // each of the six mirrors.
        AnimatorController anim = RoleAnimation();
        GameObject g = Obj(name, null, active);
        BoxCollider co = g.AddComponent<BoxCollider>();
        // A centre y of 0.5 with height 1 puts the collider's bottom at y 0 and its top at 1.
        co.size = new Vector3(0.43f, 1.0f, 0.55f);
        co.center = new Vector3(0, 0.5f, 0);
        Role role = g.AddComponent<Role>();
        // These read static fields, so Build and Prefabs must set them first. All four cloud
        // fields share one prefab.
        role.teamShirt = shirtTextures;
        role.buffImage = buffImagePrefab;
        role.hitCloude = role.landingCloud = role.getBuffCloud = role.upCloud = cloudPrefab;
        Transform body = Obj("body", g.transform).transform;
        var hairs = new List<Hair>();
        for (int i = 0; i < 3; i++)
            hairs.Add(Body(body, i.ToString(), anim));
        // Ball.OnTriggerEnter matches this name and takes the Role from the detector's parent, so
        // the detector must stay a direct child of the role object.
        BoxCollider detector = Obj("BallDetector", g.transform).AddComponent<BoxCollider>();
        detector.isTrigger = true;
        for (int i = 0; i < 6; i++)
        {
            GameObject mirror = Obj("Mirror" + i, g.transform, false);
            // i/2 is integer division, so mirrors 0 to 5 sit at x -0.6, 0.6, -1.2, 1.2, -1.8 and
            // 1.8. Each one starts hidden.
            mirror.transform.localPosition = new Vector3((i % 2 == 0 ? -0.6f : 0.6f) * (i / 2 + 1), 0, 0);
            Hair h = Body(mirror.transform, "0", anim);
            // body/0..2 give three hairs and Mirror0 to Mirror3 bring the count to seven. The Hair
            // of Mirror4 and Mirror5 is left out of bodyHair.
            if (hairs.Count < 7)
                hairs.Add(h);
            role.mirrorBody.Add(mirror.transform);
        }
        role.bodyHair = hairs.ToArray();
        return g;
    }

    static BuffCard Card(Transform parent, string name, int mode, Sprite[] icons, Sprite[] q)
    {
        GameObject g = Obj(name, parent);
        g.AddComponent<Image>();
        g.AddComponent<Button>();
        BuffCard card = g.AddComponent<BuffCard>();
        card.mode = mode;
        card.images = icons;
        // Both quality slots use the same quality sprites.
        card.qualities1 = card.qualities2 = q;
        card.image = Img(g.transform, "Icon");
        card.quality1 = Img(g.transform, "Quality1");
        card.quality2 = Img(g.transform, "Quality2");
        card.description = Txt(g.transform, "Desc");
        Transform panel = Obj("Panel", g.transform).transform;
        Txt(panel, "Text");
        // Panel gets a Text and a Button, but only the button is handed to the card, as reselect.
        card.reselect = Btn(panel, "Button").gameObject;
        return card;
    }

    static GameObject[] BallModels(Transform parent)
    {
        // Five hidden ball models, the same count as EquipBox's ball icons.
        var models = new GameObject[5];
        for (int i = 0; i < models.Length; i++)
            models[i] = Obj("ball" + i, parent, false);
        return models;
    }

    static void Prefabs(Sprite[] buffIcons, Sprite[] qualities)
    {
        // The ParticleSystem is added to the object MakePrefab returns, after the call.
        cloudPrefab = Engine.MakePrefab(Obj("Cloud"));
        cloudPrefab.AddComponent<ParticleSystem>().duration = 0.5f;

        buffImagePrefab = Obj("BuffImage");
        BuffImage bi = buffImagePrefab.AddComponent<BuffImage>();
        bi.images = buffIcons;
        bi.qualities = qualities;
        bi.number = Art<Sprite>("数字", 20);
        bi.image = Img(buffImagePrefab.transform, "Icon");
        bi.quality = Img(buffImagePrefab.transform, "Quality");
        bi.mul = Img(buffImagePrefab.transform, "Mul");
        bi.num = Img(buffImagePrefab.transform, "Num");
        bi.brightness = Img(buffImagePrefab.transform, "Brightness");
        // The prefab is made only after all BuffImage fields and its five child images are set.
        Engine.MakePrefab(buffImagePrefab);

        // The ball and role templates are registered with Resources by name instead of going
        // through MakePrefab.
        GameObject ball = Obj("Ball");
        ball.AddComponent<Rigidbody>();
        BoxCollider bc = ball.AddComponent<BoxCollider>();
        bc.isTrigger = true;
        bc.size = new Vector3(0.3f, 0.3f, 0.3f);
        ball.AddComponent<Ball>();
        Resources.RegisterPrefab("Ball", ball);
        // RoleObject reads cloudPrefab and buffImagePrefab, so this call must stay after both are
        // assigned above.
        Resources.RegisterPrefab("Role", RoleObject("Role"));
    }

    static GameObject EquipBoxPrefab()
    {
        GameObject g = Obj("EquipBox");
        g.AddComponent<Image>();
        g.AddComponent<Button>();
        foreach (string n in new[] { "used", "video", "black", "selected" })
            Obj(n, g.transform);
        Img(g.transform, "Icon");
        Obj("Image", Obj("1", g.transform).transform);
        EquipBox box = g.AddComponent<EquipBox>();
        // These counts match the scene: five ball models, eight hair slots per body and nine shirt
        // textures.
        box.ballIcon = Art<Sprite>("足球图标", 5);
        box.hairIcon = Art<Sprite>("发型图标", 8);
        box.shirtIcon = Art<Sprite>("球衣图标", 9);
        // Build hands this one prefab to both EquipPanel and ShirtPanel.
        box.back = new[] { Obj("back0", g.transform), Obj("back1", g.transform), Obj("back2", g.transform) };
        return Engine.MakePrefab(g);
    }

    static GameObject TaskCardPrefab()
    {
        GameObject g = Obj("TaskCard");
        Transform slider = Obj("Slider", g.transform).transform;
        slider.gameObject.AddComponent<Slider>();
        // The slider's image ends up at Slider/Background/Fill Area/Fill/Image.
        Img(Obj("Fill", Obj("Fill Area", Obj("Background", slider).transform).transform).transform, "Image");
        Btn(g.transform, "Button");
        Btn(g.transform, "Button1");
        Txt(g.transform, "Text");
        Txt(g.transform, "GoldNum");
        Txt(g.transform, "Title");
        Obj("Image1", g.transform);
        Obj("Image2", g.transform);
        g.AddComponent<TaskCard>().jindutiao = new Sprite { name = "进度条" };
        return Engine.MakePrefab(g);
    }

    /// <summary>
    /// The three cards are named UpCard0 to UpCard2, and type holds the same index.
    /// </summary>
    static void UpCardObject(Transform parent, int type)
    {
        GameObject g = Obj("UpCard" + type, parent);
        Transform button = Btn(g.transform, "Button").transform;
        Txt(button, "Text");
        foreach (string n in new[] { "Image1", "Image2", "Image3", "Image4", "Image5" })
            Obj(n, button);
        Txt(button, "Text1");
        Txt(button, "Text2", "看视频升级");
        Txt(button, "Text3", "已满级");
        UpCard card = g.AddComponent<UpCard>();
        card.type = type;
        card.img = Art<Texture2D>("升级", 3);
    }

    static void Build()
    {
        // Fifteen icons, like the fifteen buff texts at the end, one for each BuffType member from
        // Normal to RunAddShoot.
        Sprite[] buffIcons = Art<Sprite>("buff图标", 15);
        Sprite[] qualities = Art<Sprite>("品质", 3);
        // Set before Prefabs, because the Role template built there copies shirtTextures.
        shirtTextures = Art<Texture2D>("球衣贴图", 9);
        Prefabs(buffIcons, qualities);
        GameObject equipBox = EquipBoxPrefab();

        GameObject camera = Obj("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 8, -8);
        camera.AddComponent<Camera>();
        camera.AddComponent<Animator>();

        Transform canvas = Obj("Canvas").transform;

        // Start screen
        Transform start = Obj("StartPanel", canvas).transform;
        // StartButton is created first, so Canvas/StartPanel/#0 reaches it from the console.
        Obj("Image", Btn(start, "StartButton").transform);
        foreach (string n in new[] { "SelectBuff", "FreeGoldButton", "Task", "Equip", "Shirt", "Image", "BlindBox" })
            Btn(start, n);
        Obj("UpImage", start);
        Txt(Obj("jinbi", start).transform, "Text");
        Transform board = Obj("board", start).transform;
        Txt(board, "Text");
        Txt(board, "Text2");
        Img(board, "flag1");
        Img(board, "flag2");
        Obj("Slider", board).AddComponent<Slider>();
        var scenes = new Image[10];
        Transform stars = Obj("Stars", board).transform;
        // Stars are named 1 to 10, so scenes[i] holds the star named i+1.
        for (int i = 0; i < 10; i++)
            scenes[i] = Img(stars, (i + 1).ToString());
        for (int i = 0; i < 3; i++)
            UpCardObject(start, i);
        StartPanel startPanel = start.gameObject.AddComponent<StartPanel>();
        startPanel.scenes = scenes;
        startPanel.star = new[] { new Sprite { name = "星星-已过" }, new Sprite { name = "星星-当前" } };

        // Result
        GameObject resultObj = Obj("ResultPanel", canvas);
        Transform result = resultObj.transform;
        Transform jiangli = Obj("jiangli", result).transform;
        Txt(Btn(jiangli, "Button1").transform, "gold");
        Txt(Btn(jiangli, "Button").transform, "Text");
        Obj("Slider", jiangli).AddComponent<Slider>();
        Txt(jiangli, "goal");
        Txt(jiangli, "Text1");
        Transform prize = Obj("jinduPrize", result).transform;
        Txt(prize, "Text");
        Btn(prize, "Button1");
        Btn(prize, "Button2");
        Transform jiesuan = Obj("jiesuan", result).transform;
        Btn(jiesuan, "Button1");
        Btn(jiesuan, "Button2");
        foreach (string n in new[] { "Text1", "Text2", "1", "2", "3" })
            Txt(jiesuan, n);
        Transform skill = Obj("skill", result).transform;
        for (int i = 1; i <= 3; i++)
            Card(skill, "BuffCard" + i, 0, buffIcons, qualities);
        Transform bushi = Obj("bushi", result).transform;
        Btn(bushi, "Button");
        Txt(bushi, "bigNum");
        Txt(Img(bushi, "Image").transform, "Text");
        // The ResultPanel script is added once its children exist. Its display models are attached
        // near the end of Build.
        ResultPanel resultPanel = resultObj.AddComponent<ResultPanel>();

        // Match HUD
        GameObject play = Obj("PlayPanel", canvas);
        Txt(play.transform, "Time");
        Txt(play.transform, "GoalText");
        Obj("Power", play.transform).AddComponent<Slider>();
        Txt(play.transform, "Tip", "左右滑动移动球员");
        Obj("BuffIcons", play.transform);
        Btn(play.transform, "FireButton");
        // PlayPanel.AddBuff instantiates this prefab under BuffIcons for each new buff type.
        play.AddComponent<PlayPanel>().buffImage = buffImagePrefab;

        // Buff list
        GameObject buffList = Obj("BuffListPanel", canvas);
        Transform buffPanel = Obj("Panel", buffList.transform).transform;
        Txt(buffPanel, "Text1", "还没有获得buff");
        var cards = new BuffCard[10];
        // The ten listed cards use mode 1, and the three choice cards under the hidden SelectBuff
        // use mode 0.
        for (int i = 0; i < 10; i++)
            cards[i] = Card(buffPanel, "Card" + i, 1, buffIcons, qualities);
        GameObject select = Obj("SelectBuff", buffList.transform, false);
        var choices = new BuffCard[3];
        for (int i = 0; i < 3; i++)
            choices[i] = Card(select.transform, "BuffCard" + (i + 1), 0, buffIcons, qualities);
        BuffList list = buffList.AddComponent<BuffList>();
        list.cards = cards;
        list.buffCard = choices;
        list.close = Btn(buffList.transform, "CloseButton");
        list.selectBuff = select;

        // VS banner
        GameObject vs = Obj("VsPanel", canvas);
        // Opaque black background.
        vs.AddComponent<Image>().color = new Color(0, 0, 0, 1);
        foreach (string n in new[] { "Text1", "Text2", "Text3" })
            Txt(vs.transform, n);
        Txt(Obj("Image", vs.transform).transform, "Text4");
        Img(vs.transform, "flag1");
        Img(vs.transform, "flag2");
        vs.AddComponent<VsPanel>();

        GameObject gold = Obj("GoldPanel", canvas, false);
        Txt(gold.transform, "Text");
        gold.AddComponent<GoldPanel>();
        // A second GoldPanel sits on an active object named Text with its own Text child, while
        // the first GoldPanel starts hidden.
        GameObject unique = Obj("Text", canvas);
        Txt(unique.transform, "Text");
        unique.AddComponent<GoldPanel>();

        // Starts hidden. OfflinePrizePanel.Show calls Init itself, so its Text, Button and close
        // children are found even if Start has not run.
        GameObject offline = Obj("OfflinePrizePanel", canvas, false);
        Txt(offline.transform, "Text");
        Btn(offline.transform, "Button");
        Btn(offline.transform, "close");
        offline.AddComponent<OfflinePrizePanel>();

        GameObject freeGold = Obj("FreeGoldPanel", canvas);
        Transform freePanel = Obj("Panel", freeGold.transform).transform;
        Img(freePanel, "Image");
        Btn(freePanel, "close");
        Txt(Btn(freePanel, "Button").transform, "Text");
        freeGold.AddComponent<FreeGoldPanel>();

        // Tasks
        GameObject taskObj = Obj("TaskPanel", canvas);
        Transform taskPanel = Obj("Panel", taskObj.transform).transform;
        Scroll(taskPanel, "Scroll1");
        Scroll(taskPanel, "Scroll2");
        Btn(Obj("close", taskPanel).transform, "CloseButton");
        // On the task panel Toggle1 starts on and has no ToggleGroup, unlike the shirt tabs.
        Tgl(taskPanel, "Toggle1", true);
        taskObj.AddComponent<TaskPanel>().taskCard = TaskCardPrefab();

        // Balls and hairs
        GameObject equipObj = Obj("EquipPanel", canvas);
        Scroll(equipObj.transform, "Scroll1");
        Scroll(equipObj.transform, "Scroll2");
        Btn(equipObj.transform, "CloseButton");
        Tgl(equipObj.transform, "Toggle1", true);
        foreach (string n in new[] { "Text1", "Text2", "Text3" })
            Txt(equipObj.transform, n);
        Btn(equipObj.transform, "Button");
        // Display models are hidden scene roots outside Canvas, so show without a path never lists
        // them.
        GameObject ballMote = Obj("BallModel", null, false);
        GameObject hairMote = RoleObject("HairModel", false);
        EquipPanel equip = equipObj.AddComponent<EquipPanel>();
        equip.box = equipBox;
        equip.ballModels = BallModels(ballMote.transform);
        equip.mote1 = ballMote;
        equip.mote2 = hairMote;
        // The panel's Hair is the one from body/0 of its model role.
        equip.bodyHair = hairMote.GetComponent<Role>().bodyHair[0];

        // Shirts
        GameObject shirtObj = Obj("ShirtPanel", canvas);
        for (int i = 1; i <= 3; i++)
            Scroll(shirtObj.transform, "Scroll" + i);
        Btn(shirtObj.transform, "CloseButton");
        ToggleGroup tabs = shirtObj.AddComponent<ToggleGroup>();
        // The three shirt tabs share one ToggleGroup, and only Toggle1 starts on.
        for (int i = 1; i <= 3; i++)
            Tgl(shirtObj.transform, "Toggle" + i, i == 1).group = tabs;
        for (int i = 1; i <= 8; i++)
            Txt(shirtObj.transform, "Text" + i);
        Btn(shirtObj.transform, "Button");
        ShirtPanel shirt = shirtObj.AddComponent<ShirtPanel>();
        shirt.box = equipBox;
        shirt.mote = RoleObject("ShirtModel", false);

        // Mystery box
        GameObject boxObj = Obj("BlindBoxPanel", canvas);
        Transform panel1 = Obj("Panel1", boxObj.transform).transform;
        Obj("Box", panel1);
        Btn(panel1, "CloseButton");
        Btn(panel1, "Button1");
        Btn(panel1, "Button2");
        Txt(Obj("jinbi", panel1).transform, "Text");
        // Only Panel1 starts shown. panel[0..2] hold Panel1 to Panel3 in order.
        Transform panel2 = Obj("Panel2", boxObj.transform, false).transform;
        Obj("Box", panel2);
        Btn(panel2, "Button1");
        Btn(panel2, "Button2");
        Txt(panel2, "up");
        Transform panel3 = Obj("Panel3", boxObj.transform, false).transform;
        Btn(panel3, "Button1");
        Btn(panel3, "Button2");
        Btn(panel3, "Button3");
        Txt(panel3, "Gold");
        Txt(panel3, "Text");
        Obj("new", panel3);
        BlindBoxPanel blindBox = boxObj.AddComponent<BlindBoxPanel>();
        blindBox.panel = new[] { panel1.gameObject, panel2.gameObject, panel3.gameObject };
        blindBox.imgShine = new GameObject[6];
        for (int i = 0; i < 6; i++)
            blindBox.imgShine[i] = Obj("shine" + i, panel3);
        blindBox.mote = RoleObject("BoxModel", false);
        // The Role of the box model is handed over directly as well as its object.
        blindBox.role = blindBox.mote.GetComponent<Role>();

        // Result models
        GameObject prizeHair = Obj("PrizeHairModel", null, false);
        GameObject prizeBall = Obj("PrizeBallModel", null, false);
        resultPanel.mote = prizeHair;
        // The prize hair model is a bare body with its own controller and no Role.
        resultPanel.bodyHair = Body(prizeHair.transform, "0", RoleAnimation());
        resultPanel.moteBall = prizeBall;
        resultPanel.ballModels = BallModels(prizeBall.transform);

        // Field
        GameObject goal = Obj("Goal");
        // The 10 by 4 by 1 trigger at z 20 covers x -5..5 and z 19.5..20.5. That lies inside the
        // bounds where Ball destroys balls: z -4..30 and |x| up to 8.
        goal.transform.position = new Vector3(0, 0, 20);
        BoxCollider goalBox = goal.AddComponent<BoxCollider>();
        goalBox.isTrigger = true;
        goalBox.size = new Vector3(10, 4, 1);
        goal.AddComponent<Goal>().img = new Texture2D { name = "进球" };
        // Empty roots. Show lists the children of Opponents and Balls.
        foreach (string n in new[] { "Opponents", "Balls", "Buffs", "BuffCanvas" })
            Obj(n);
        GameObject helper = Obj("Helper");
        helper.transform.position = new Vector3(-5, 0, 1);
        helper.transform.rotation = Quaternion.Euler(0, 90, 0);
        helper.AddComponent<Helper>();
        // The player role is active at the origin with no rotation, so it faces +z, as
        // Ball.IsReady assumes.
        RoleObject("Player");

        // GameManager is built last, after every object the scripts look up by name.
        GameObject managerObj = Obj("GameManager");
        GameManager manager = managerObj.AddComponent<GameManager>();
        manager.cam = camera.GetComponent<Camera>();
        manager.allTeamNames = teamNames;
        manager.allTeamFlags = new Sprite[teamNames.Length];
        // Flag i is named after teamNames[i], which keeps the two arrays in step.
        for (int i = 0; i < teamNames.Length; i++)
            manager.allTeamFlags[i] = new Sprite { name = "国旗-" + teamNames[i] };
        manager.allBuffText = Art<Texture2D>("buff文字", 15);
    }
}
