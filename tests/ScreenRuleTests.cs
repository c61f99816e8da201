/*
 * Builds screens directly, with no scene, to check NavigationStack history, switch checks and
 * locks, one open screen per layer, fades, linked screens and ScreenList layout. Build creates an
 * inactive Root with a UI child holding a ScreenSwitchControl and one ScreenBase child per given
 * layer. It runs the setup callback and then activates Root. Transitions advance only through
 * Device.Frame, called with an explicit time step. States turns screen states into one
 * space-separated string so a single assertion covers several screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARDEREL.Tech.ScreenControl;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of the screen library: navigation history, switch checks, transitions, one screen per layer, linked screens and lists.
/// </summary>
public class ScreenRuleTests
{
    /// <summary>
    /// A clean engine with screens of the given layers under one switch control, set up by the control as a scene loads.
    /// </summary>
    private static ScreenBase[] Build(Action<ScreenBase[]> setup, params int[] layers)
    {
        // Each build starts from a reset Device.
        Device.Reset();
        GameObject root = new GameObject("Root");
        // Root stays inactive until setup has run, so components added by setup are already
        // present when the hierarchy becomes active.
        root.SetActive(false);
        GameObject ui = new GameObject("UI");
        ui.transform.SetParent(root.transform, false);
        ui.AddComponent<ScreenSwitchControl>();
        ScreenBase[] screens = new ScreenBase[layers.Length];
        for (int i = 0; i < layers.Length; i++)
        {
            GameObject go = new GameObject("Screen" + i);
            go.transform.SetParent(ui.transform, false);
            screens[i] = go.AddComponent<ScreenBase>();
            // One screen per layer argument: Build(null, 0, 0, 1, 0) gives screens 0, 1 and 3 on
            // layer 0 and screen 2 on layer 1.
            screens[i].Layer = layers[i];
        }
        setup?.Invoke(screens);
        root.SetActive(true);
        return screens;
    }

    private static string States(params ScreenBase[] screens)
    {
        // Produces, for example, "open closed closed".
        return string.Join(" ", screens.Select(s => s.GetState()));
    }

    private static List<IScreen> L(params IScreen[] screens)
    {
        return new List<IScreen>(screens);
    }

    /// <summary>
    /// The history a, b on layer 0, then p on layer 1, then c on layer 0, as the switch control records it.
    /// </summary>
    private static NavigationStack History(ScreenBase[] s)
    {
        NavigationStack stack = new NavigationStack();
        // Each push returns 1. Closing a when b opens does not remove a, so the stack keeps all
        // four screens in order.
        Assert.Equal(1, stack.UpdateStack(L(s[0]), L()));
        Assert.Equal(1, stack.UpdateStack(L(s[1]), L(s[0])));
        Assert.Equal(1, stack.UpdateStack(L(s[2]), L()));
        Assert.Equal(1, stack.UpdateStack(L(s[3]), L(s[1])));
        Assert.Equal(L(s), stack.Stack);
        return stack;
    }

    [Fact]
    public void NavigationStackLooksBackOnTheScreensOwnLayerAndFindsTheLastOfALayer()
    {
        ScreenBase[] s = Build(null, 0, 0, 1, 0);
        NavigationStack stack = History(s);

        // GetPrevious looks back only on the screen's own layer: c's previous is b, not p, and p
        // has no earlier layer-1 screen, so it gets null.
        Assert.Same(s[1], stack.GetPrevious(s[3]));
        Assert.Same(s[0], stack.GetPrevious(s[1]));
        Assert.Null(stack.GetPrevious(s[2]));
        Assert.Same(s[3], stack.GetLastOfLayer(0));
        Assert.Same(s[2], stack.GetLastOfLayer(1));
        Assert.Null(stack.GetLastOfLayer(2));

        // Closing b with nothing opening returns -1, after which c looks back to a.
        Assert.Equal(-1, stack.UpdateStack(null, L(s[1])));
        Assert.Same(s[0], stack.GetPrevious(s[3]));
    }

    [Fact]
    public void ReopeningAnEarlierScreenGoesBackAndCutsOnlyTheLaterScreensOfItsLayer()
    {
        ScreenBase[] s = Build(null, 0, 0, 1, 0);
        NavigationStack stack = History(s);

        // Reopening a while closing c returns -1 and drops b and c from layer 0, but keeps p on
        // layer 1, leaving a, p.
        Assert.Equal(-1, stack.UpdateStack(L(s[0]), L(s[3])));

        Assert.Equal(L(s[0], s[2]), stack.Stack);
        Assert.Same(s[0], stack.GetLastOfLayer(0));

        ScreenBase[] t = Build(null, 0, 0, 1, 1);
        NavigationStack both = new NavigationStack();
        foreach (ScreenBase screen in t)
        {
            both.UpdateStack(L(screen), L());
        }
        // Opening one earlier screen on each layer at once trims both layers: t0 t1 t2 t3 becomes
        // t0 t2.
        Assert.Equal(-1, both.UpdateStack(L(t[0], t[2]), L()));
        Assert.Equal(L(t[0], t[2]), both.Stack);
    }

    [Fact]
    public void SwitchIsBlockedWhenItWouldCloseALockedClosingScreenOrOpenALockedOpeningOne()
    {
        // Screen 0 may not be closed and screen 2 may not be opened.
        ScreenBase[] s = Build(x => { x[0].LockedClosing = true; x[2].LockedOpening = true; }, 0, 0, 0);

        Assert.Equal(ScreenSwitchResult.passed, s[0].Open());
        // Opening screen 1 would close the open screen 0 on its layer, so the whole switch is
        // blocked and no state changes.
        Assert.Equal(ScreenSwitchResult.blocked, s[1].Open());
        Assert.Equal(ScreenSwitchResult.blocked, s[0].Close());
        Assert.Equal("open closed closed", States(s));

        s[0].LockedClosing = false;
        // Screen 2 stays blocked by its own opening lock even after screen 0 is unlocked.
        Assert.Equal(ScreenSwitchResult.blocked, s[2].Open());
        Assert.Equal("open closed closed", States(s));
        Assert.Equal(ScreenSwitchResult.passed, s[1].Open());
        Assert.Equal("closed open closed", States(s));
        // With no animation, the closed screen's object is deactivated straight away.
        Assert.False(s[0].gameObject.activeSelf);
    }

    [Fact]
    public void SwitchIsBlockedWhenAnyRegisteredCheckSaysNo()
    {
        ScreenBase[] s = Build(null, 0, 1);
        IScreenSwitchControl control = s[0].GetSwitchControl();
        // Kept in a variable so that the same delegate instance can be unregistered later.
        ScreenSwitchDelegate no = (open, close, stack) => false;
        control.RegisterAdditionalSwitchCheckEvent(no);
        control.RegisterAdditionalSwitchCheckEvent((open, close, stack) => true);
        // One check returning false blocks the switch even though another check returns true.
        Assert.Equal(ScreenSwitchResult.blocked, s[0].Open());

        control.UnregisterAdditionalSwitchCheckEvent(no);
        // Layer checks receive the layer number. This one refuses layer 1, so s[1] is blocked
        // while s[0] passes.
        control.RegisterLayerSwitchCheckEvent((layer, open, close, stack) => layer != 1);
        control.RegisterLayerSwitchCheckEvent((layer, open, close, stack) => true);
        Assert.Equal(ScreenSwitchResult.passed, s[0].Open());
        Assert.Equal(ScreenSwitchResult.blocked, s[1].Open());
        Assert.Equal("open closed", States(s));
    }

    [Fact]
    public void SwitchControlKeepsOneOpenScreenPerLayer()
    {
        ScreenBase[] s = Build(x => x[1].gameObject.AddComponent<ScreenAnimator>(), 0, 0, 1);
        IScreenSwitchControl control = s[0].GetSwitchControl();

        s[0].Open();
        s[2].Open();
        Assert.Equal("open closed open", States(s));

        // Opening s[1] closes s[0] on layer 0 and leaves s[2] on layer 1 open.
        s[1].Open();
        Assert.Equal("closed open open", States(s));
        Assert.Same(s[1], control.GetScreenOnLayer(0));
        // Opening an already open screen reports noChange.
        Assert.Equal(ScreenSwitchResult.noChange, s[1].Open());

        s[1].Close();
        Assert.Equal("closed closed open", States(s));
        // Closing s[1] leaves layer 0 with no open screen, so GetScreenOnLayer returns null.
        Assert.Null(control.GetScreenOnLayer(0));
        Assert.False(s[1].gameObject.activeSelf);
    }

    [Fact]
    public void NextOnTheLastScreenOfItsLayerStaysThere()
    {
        ScreenBase[] s = Build(x =>
        {
            GameObject next = new GameObject("Next");
            next.transform.SetParent(x[1].transform, false);
            next.AddComponent<ScreenButton>();
            // The next button sits on s[1], the last screen of layer 0, because s[2] is on layer
            // 1.
            next.AddComponent<ScreenButtonR_Navigation>().Navigation = NavigationType.next;
        }, 0, 0, 1);

        s[1].Open();
        s[1].GetComponentInChildren<ScreenButton>().ButtonLeftClickUp();
        // Nothing opens and s[1] stays open; the screen on the other layer is not used as next.
        Assert.Equal("closed open closed", States(s));
    }

    [Fact]
    public void ReopeningAScreenStillClosingInAnotherTransitionLetsThatTransitionFinish()
    {
        ScreenBase[] s = Build(x => x[0].gameObject.AddComponent<ScreenA_Fade>(), 0, 1);
        IScreenSwitchControl control = s[0].GetSwitchControl();
        control.OpenScreen(s[0], true);

        control.SwitchScreens(L(s[1]), L(s[0]));
        Device.Frame(1f / 30);
        Device.Frame(1f / 30);
        // After two frames of 1/30 s, s[0] is still fading out and s[1] has not opened yet.
        Assert.Equal("closing closed", States(s));

        s[0].Open();
        // Sixty frames of 1/30 s give two seconds, enough for the pending switch to open s[1] and
        // for s[0] to reopen.
        for (int i = 0; i < 60; i++)
        {
            Device.Frame(1f / 30);
        }

        Assert.Equal("open open", States(s));
        Assert.True(s[0].gameObject.activeSelf && s[1].gameObject.activeSelf);
    }

    [Fact]
    public void LinkedScreensFollowTheirLayerByLinkType()
    {
        ScreenBase[] s = Build(x =>
        {
            Link(x[4], 0, ScreenLinkType.linkedToAny);
            Link(x[5], 1, ScreenLinkType.linkedToAll);
            Link(x[6], 1, ScreenLinkType.linkedToAllAutoOpen);
        }, 0, 0, 1, 1, 4, 3, 2);
        // The linked screens are s[4], s[5] and s[6], on layers 4, 3 and 2.
        ScreenBase[] linked = s.Skip(4).ToArray();

        s[2].Open();
        // Opening a layer-1 screen opens the auto-open linker s[6]; the others stay closed until
        // opened themselves.
        Assert.Equal("closed closed open", States(linked));
        s[5].Open();
        s[0].Open();
        s[4].Open();
        Assert.Equal("open open open", States(linked));

        s[3].Open();
        // Switching layer 1 from s[2] to s[3] keeps s[5] and s[6] open.
        Assert.Equal("open open open", States(linked));
        s[1].Open();
        // Switching layer 0 from s[0] to s[1] closes s[4], which is linked to layer 0.
        Assert.Equal("closed open open", States(linked));
        s[3].Close();
        // Closing s[3] leaves layer 1 with no open screen, which closes both of its linked
        // screens.
        Assert.Equal("closed closed closed", States(linked));
    }

    private static void Link(ScreenBase screen, int layer, ScreenLinkType type)
    {
        ScreenLinker linker = screen.gameObject.AddComponent<ScreenLinker>();
        linker.LinkToLayer = layer;
        linker.LinkType = type;
    }

    [Fact]
    public void ScreenListStacksItemsDownwardAndShiftsThemOnInsertAndRemove()
    {
        Device.Reset();
        ScreenList list = new GameObject("Content").AddComponent<ScreenList>();
        // ScrollViewContents is the list's own transform, so items are parented to it and its
        // sizeDelta holds the total height.
        list.ScrollViewContents = list.transform;
        RectTransform[] items = new[] { 100f, 150f, 50f }.Select(h =>
        {
            RectTransform item = new GameObject("Item").transform;
            item.sizeDelta = new Vector2(300, h);
            return item;
        }).ToArray();

        // Items stack downward from y 0: heights 100 and 150 put them at 0 and -100, for a total
        // of 250.
        list.AddListItem(items[0]);
        list.AddListItem(items[1]);
        Assert.Equal((0f, -100f, 250f), (items[0].anchoredPosition.y, items[1].anchoredPosition.y, list.ScrollViewContents.sizeDelta.y));

        // Inserting the 50-high item at index 1 places it at -100, shifts the 150-high item to
        // -150, and raises the total to 300.
        list.AddListItem(items[2], 1);
        Assert.Equal(new[] { items[0], items[2], items[1] }, list.items);
        Assert.Equal((0f, -100f, -150f, 300f), (items[0].anchoredPosition.y, items[2].anchoredPosition.y, items[1].anchoredPosition.y, list.ScrollViewContents.sizeDelta.y));
        Assert.Same(list.transform, items[2].parent);

        // Removing the inserted item restores the earlier positions and the total of 250.
        list.RemoveListItem(items[2]);
        Assert.Equal((0f, -100f, 250f), (items[0].anchoredPosition.y, items[1].anchoredPosition.y, list.ScrollViewContents.sizeDelta.y));

        list.ClearList();
        // One frame passes before the checks, so the cleared items' objects already compare equal
        // to null.
        Device.Frame(1f / 30);
        Assert.Empty(list.items);
        Assert.Equal(0f, list.ScrollViewContents.sizeDelta.y);
        Assert.True(items[0] == null && items[1] == null);
    }
}
