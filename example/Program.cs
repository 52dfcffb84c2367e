// The start of the game, playing the Unity player's part: the scene files are Unity data and are not here, so
// this builds the title screen 游戏入口 in code through the stand-in's host calls (the Start button with its
// armature, and GameStart wired to it as the scene holds it), taps Start and runs frames until the map
// 关卡选择 has loaded. The game's log is printed as it goes.
using System;
using System.Reflection;
using DragonBones;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

SceneManager.sceneLoaded += (scene, mode) =>
{
    Console.WriteLine("[scene] " + scene.name + " loaded");
    if (scene.name != "游戏入口")
        return;
    GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
    GameObject start = new GameObject("开始", typeof(RectTransform));
    start.transform.SetParent(canvas.transform, false);
    start.AddComponent<Image>();
    Button button = start.AddComponent<Button>();
    GameObject bone = new GameObject("Bone");
    bone.transform.SetParent(start.transform, false);
    bone.AddComponent<UnityArmatureComponent>().AddAnimation("Hit", 0.5f);
    GameObject game = new GameObject("GameStart");
    game.SetActive(false);
    GameStart gameStart = game.AddComponent<GameStart>();
    typeof(GameStart).GetField("_btnStart", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gameStart, button);
    game.SetActive(true);
};

SceneManager.LoadScene("游戏入口");
Host.Frame();
Console.WriteLine("[tap] Start");
Host.Tap(GameObject.Find("开始"));
Console.WriteLine("[animation] " + GameObject.Find("Bone").GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
for (int i = 0; i < 600 && SceneManager.GetActiveScene().name != "关卡选择"; i++)
    Host.Frame();
return SceneManager.GetActiveScene().name == "关卡选择" ? 0 : 1;
