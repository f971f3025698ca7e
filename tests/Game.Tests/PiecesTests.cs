// One test a piece made for the rest of the game (O1-O8 in jobs.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.HSVPicker;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PiecesTests : Play
{
    [Fact]
    public void O1_colour_picker_image_tester_and_presets()
    {
        // The tester swatch starts red, and each picker's colour shows on its own swatch image.
        Assert.Equal(Color.red, Obj("Tester Swatch").GetComponent<Renderer>().material.color);
        Do("set pickerGlass ColorPicker.CurrentColor #00FF00");
        Assert.Equal(Color.green, Obj("pickerGlass Swatch").GetComponent<Image>().color);
        // Setting the tester picker's colour updates both the swatch material and
        // ColorPickerTester.Color.
        Host.Find("Tester Picker").GetComponent<ColorPicker>().CurrentColor = Color.blue;
        Assert.Equal(Color.blue, Obj("Tester Swatch").GetComponent<Renderer>().material.color);
        Assert.Equal(Color.blue, Host.Get<ColorPickerTester>().Color);

        // Presets are kept by name, so two calls to Get with the same name return the same list.
        ColorPresetList list = ColorPresetManager.Get("garage");
        Assert.Same(list, ColorPresetManager.Get("garage"));
        List<Color> told = null;
        list.OnColorsUpdated += c => told = c;
        // AddColor raises OnColorsUpdated with the whole list, and UpdateList replaces the stored
        // colours.
        list.AddColor(Color.red);
        Assert.Equal(new[] { Color.red }, told);
        list.UpdateList(new[] { Color.green, Color.blue });
        Assert.Equal(new[] { Color.green, Color.blue }, ColorPresetManager.Get("garage").Colors);
    }

    [Fact]
    public void O2_tilt_window_follows_the_pointer()
    {
        MainMenu();
        // With the pointer at (1920, 1080), the menu settles within 3 s at 5 degrees of yaw and -3
        // degrees of pitch, which reads as 357.
        Do("mouse 1920 1080", "wait 3");
        Vector3 e = Obj("Main Menu").transform.localEulerAngles;
        Assert.Equal(5f, e.y, 1);
        Assert.Equal(357f, e.x, 1);
    }

    [Fact]
    public void O3_mobile_button_ramps_while_pressed()
    {
        EnterWorld("StartFreeMode");
        MobileButton gas = Obj("Gas Pedal").GetComponent<MobileButton>(), brake = Obj("Brake Pedal").GetComponent<MobileButton>();
        // Holding gas ramps its input: between 0.2 and 0.5 after 0.1 s, 1 by 0.6 s, and back to 0
        // within 0.5 s of release. The brake ramps to -1.
        Do("call MobileButton.OnPointerDown", "wait 0.1");
        Assert.InRange(gas.input, 0.2f, 0.5f);
        Do("wait 0.5");
        Assert.Equal(1f, gas.input);
        Do("call MobileButton.OnPointerUp", "wait 0.5");
        Assert.Equal(0f, gas.input);
        brake.OnPointerDown(null);
        Do("wait 0.5");
        Assert.Equal(-1f, brake.input);
    }

    [Fact]
    public void O4_url_button_opens_its_address()
    {
        Do("call Fenlano_Garage_Manager.OpenInfoScreen true");
        Assert.Contains("Opening URL: https://www.example.com/privacy", Log(() => Do("call URL_Button.OnPointerClick")));
    }

    [Fact]
    public void O5_try12_logs_count_squared_lines()
    {
        // CheckUniqueNum compares every pair, each number with itself included, so 4 numbers give
        // 4 × 4 = 16 lines. Six are true: the four self-matches plus the two 4s matched both ways.
        Host.Get<try12>().numList = new List<int> { 4, 5, 4, 6 };
        string[] lines = Log(() => Do("call try12.CheckUniqueNum")).Split('\n').Where(l => l.StartsWith("metch")).ToArray();
        Assert.Equal(16, lines.Length);
        Assert.Equal("metch true 4", lines[0]);
        Assert.Equal(6, lines.Count(l => l.StartsWith("metch true")));
    }

    [Fact]
    public void O6_symbol_extensions_reads_the_called_method()
    {
        // GetMethodInfo gives the method a lambda calls. A property read such as s.Length throws
        // ArgumentException instead.
        Assert.Equal("Next_Car", SymbolExtensions.GetMethodInfo(() => Garage.Next_Car()).Name);
        Assert.Equal("AddColor", SymbolExtensions.GetMethodInfo<ColorPresetList>(l => l.AddColor(Color.red)).Name);
        Assert.Throws<ArgumentException>(() => SymbolExtensions.GetMethodInfo<string, int>(s => s.Length));
    }

    [Fact]
    public void O7_marker_effect_only_while_the_car_is_inside()
    {
        EnterWorld("StartFreeMode");
        Checkpoint marker = Obj("Start Position 35").GetComponentInChildren<Checkpoint>();
        // The marker's effect runs only while the car is inside it: off at the start, on after a
        // second of driving, off again once three more seconds carry the car out.
        Assert.False(marker.startEffect);
        Do("hold W 1", "wait 4");
        Assert.True(marker.startEffect);
        Do("hold W 3");
        Assert.False(marker.startEffect);
    }

    [Fact]
    public void O8_level_cards_find_their_frames_and_show_stars()
    {
        // The card finds its star images and its locked frame by name. With two stars scored,
        // ApplyStars shows only the first two.
        Level_Info card = Garage.allPOLevels[0];
        Assert.Equal("Image_Star_2", card.stars[1].name);
        Assert.Equal("Level_Frame_Locked", card.lockedInterface.name);
        card.isLocked = true;
        card.MakeLocked();
        Assert.True(card.lockedInterface.activeSelf);
        Assert.False(card.unlockedInterface.activeSelf);
        card.starsScored = 2;
        card.ApplyStars();
        Assert.Equal(new[] { true, true, false }, card.stars.Select(s => s.activeSelf));
    }
}
