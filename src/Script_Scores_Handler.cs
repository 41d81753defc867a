/*
 * Scores skateboard tricks, builds them into combos and drives the heads-up display for one
 * skater, whose state it reads from gScript. Trick codes enter through compute_base_score, which
 * adds a repeat-scaled base score and, for some codes, raises the multiplier; compute_trick_total
 * keeps the running combo value in gTempScore. check_tricklist then ends the combo: a landing
 * banks gTempScore into gTotalScore, while a failure or reset throws it away, and these start a
 * 150-frame countdown. Each unpaused frame, Update moves the balance knob by device tilt and can
 * fail a grind or balance. LateUpdate runs the countdown and rolls the displayed scores one point
 * per frame toward their targets.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// MonoBehaviour component. Start writes to most of the HUD references below without checking them
/// for null, so they must be assigned before it runs.
/// </summary>
[Serializable]
public class script_scores_handler : MonoBehaviour
{
    /// <summary>
    /// Skater script this class reads for the pause state, spinCount and the isGrind and isBalance
    /// flags. release_balance_grind is called on it when the knob goes out of range.
    /// </summary>
    public script_skater_handler gScript;
    
    /// <summary>
    /// Six-digit banked total display, zero-padded by format_string.
    /// </summary>
    public SpriteText UIscore_total;
    
    /// <summary>
    /// Five-digit display of the combo in progress. It also counts down during the score roll.
    /// </summary>
    public SpriteText UIscore_current;
    
    /// <summary>
    /// Shows the trick just scored, spin text included, e.g. "360 KICKFLIP".
    /// </summary>
    public SpriteText UItrick_new;
    
    /// <summary>
    /// Shows the trick scored before it. It is taken from gTrickString when a later trick joins the
    /// same combo.
    /// </summary>
    public SpriteText UItrick_prev;
    
    /// <summary>
    /// Timer display. Start saves its starting color into color_timer, and display_text reapplies
    /// that color whenever it writes the time.
    /// </summary>
    public SpriteText UItime;
    
    /// <summary>
    /// Shows the "multiplier X base PTS." line after a banked combo, or the points lost on a failed
    /// one.
    /// </summary>
    public SpriteText UIbonus;
    
    public UIStateToggleBtn UIstance;
    
    /// <summary>
    /// Toggle whose state picks the message shown, such as "Balance", "Combo", "Sick" or
    /// "PointsLost".
    /// </summary>
    public UIStateToggleBtn UImessage;
    
    /// <summary>
    /// Balance meter background. It is visible only between balance_show and balance_hide.
    /// </summary>
    public Transform UIbalance;
    
    /// <summary>
    /// Knob on the balance meter. balance_skater moves it along world x and treats an absolute x of
    /// 0.8 or more as a fall.
    /// </summary>
    public Transform UIknob;
    
    /// <summary>
    /// Its renderer is what message_show, balance_show and message_hide switch on and off.
    /// </summary>
    public Transform UImessage2;
    
    /// <summary>
    /// Timer color, captured from UItime in Start and in restart_game.
    /// </summary>
    public Color color_timer;
    
    /// <summary>
    /// Banked score, capped at 999999 whenever a combo is added.
    /// </summary>
    public int gTotalScore;
    
    /// <summary>
    /// Value of the combo in progress. It is gBaseScore times gBaseMultiplier, truncated and capped
    /// at 99999, or just gBaseScore while the multiplier is 0.
    /// </summary>
    public int gTempScore;
    
    /// <summary>
    /// Sum of the repeat-scaled base scores in the current combo. It also gains 2 for each
    /// multiplier recompute made while gCurrentTrick is "none".
    /// </summary>
    public int gBaseScore;
    
    /// <summary>
    /// Sum of the increase_multiplier amounts in the current combo. A value of 0 means no
    /// multiplying trick has been done yet, so the combo is worth its base score alone.
    /// </summary>
    public float gBaseMultiplier;
    
    /// <summary>
    /// Receives the previous trick text once a combo has more than one trick.
    /// </summary>
    public string gLastTrick;
    
    /// <summary>
    /// Display name of the latest trick. It is "none" before any trick, after a combo closes, and
    /// for the trick4 and trick4D codes.
    /// </summary>
    public string gCurrentTrick;
    
    /// <summary>
    /// Text last shown for the new trick, spin included. Comparing it with gLastTrickString decides
    /// whether a trick is a repeat.
    /// </summary>
    public string gTrickString;
    
    /// <summary>
    /// Holds gTrickString as it was before the latest trick. Equal strings mean the same trick with
    /// the same spin was done twice in a row.
    /// </summary>
    public string gLastTrickString;
    
    public int gRepeatCount;
    
    /// <summary>
    /// Displayed total during the roll. It climbs by one per frame toward gTotalScore while
    /// isOkToRoll is set.
    /// </summary>
    public int cTotal;
    
    /// <summary>
    /// Displayed combo value during the roll. It falls by one per frame to 0 while isOkToRoll is
    /// set.
    /// </summary>
    public int cCurrent;
    
    /// <summary>
    /// Set when the post-trick countdown ends, which lets hide_text roll cCurrent and cTotal. It is
    /// cleared when a new combo is banked.
    /// </summary>
    public bool isOkToRoll;
    
    /// <summary>
    /// Number of tricks in the combo, used to tell a single trick from a combo. compute_trick_total
    /// also counts multiplier recomputes made while the trick is "none".
    /// </summary>
    public int trick_count;
    
    /// <summary>
    /// Counts how many times in a row the same trick text repeated, from 0 to 4. Only Start and
    /// compute_base_score assign it, so repeats are counted across combos.
    /// </summary>
    public int trick_repeat;
    
    /// <summary>
    /// Frames left before the landing or fail message is cleared. It is set to 150 and decremented
    /// once per unpaused LateUpdate.
    /// </summary>
    public int reset_counter;
    
    /// <summary>
    /// True while that countdown runs. While it is set, hide_text does not re-show the balance UI.
    /// </summary>
    public bool isCount;
    
    /// <summary>
    /// Either "left" or "right", the direction in which balance_skater moves the knob this frame.
    /// </summary>
    public string knobDir;
    
    /// <summary>
    /// Lerp factor from 0 to 1 that picks the knob step between 0.02 and 0.06. In this class only
    /// Start and balance_hide assign it, both to 0.
    /// </summary>
    public float knobSpeed;
    
    /// <summary>
    /// Knob step per frame, recomputed from knobSpeed at the start of each balance_skater call.
    /// </summary>
    public float bi;
    
    /// <summary>
    /// Set when a landing, fail or reset starts the countdown, and cleared by compute_base_score.
    /// hide_text only clears the texts if it is still set when the countdown ends.
    /// </summary>
    public bool trick_landed;

    /// <summary>
    /// Puts score state and HUD into their opening state: a zeroed combo, padded zero scores, empty
    /// trick texts, a 05:00 timer and a hidden balance UI. gTotalScore is not touched here, so it
    /// keeps whatever value it already has.
    /// </summary>
    public virtual void Start()
    {
        gTempScore = 0;
        gBaseScore = 0;
        gBaseMultiplier = 0;
        gCurrentTrick = "none";
        gLastTrick = "none";
        gTrickString = String.Empty;
        gLastTrickString = String.Empty;
        cTotal = 0;
        cCurrent = 0;
        isOkToRoll = false;
        trick_landed = false;
        UIscore_total.Text = "000000";
        UIscore_current.Text = "00000";
        UItrick_new.Text = String.Empty;
        UItrick_prev.Text = String.Empty;
        UItime.Text = "05:00";
        UIbonus.Text = String.Empty;
        UIstance.SetToggleState("Regular");
        UImessage.SetToggleState("TimeUp");
        // The balance meter and knob start hidden. toggle_button_state shows them when a grind,
        // manual or plant code is scored.
        UIbalance.renderer.enabled = false;
        UIknob.renderer.enabled = false;
        UImessage.renderer.enabled = false;
        // Captures the timer's initial color so that display_text can restore it each time the
        // time is written.
        color_timer = UItime.color;
        trick_count = 0;
        trick_repeat = 0;
        reset_counter = 0;
        isCount = false;
        // This value is overwritten on the first balance_skater call, which recomputes bi from
        // knobSpeed.
        bi = 0.001f;
        knobSpeed = 0;
    }

    /// <summary>
    /// Moves the balance knob each frame unless the skater script reports a pause.
    /// </summary>
    public virtual void Update()
    {
        if (!gScript.gPause)
        {
            balance_skater();
        }
    }

    /// <summary>
    /// Runs the message countdown and the score roll after the frame's Update calls. It is skipped
    /// while paused, so the countdown only advances on unpaused frames.
    /// </summary>
    public virtual void LateUpdate()
    {
        if (!gScript.gPause)
        {
            hide_text();
        }
    }

    /// <summary>
    /// Routes text to one HUD field by key: newtrick, prevtrick, time, score_current, score_total,
    /// or multiplier for the bonus line. Any other key writes nothing.
    /// </summary>
    public virtual void display_text(string tempString, string whichUI)
    {
        if (whichUI == "newtrick")
        {
            UItrick_new.Text = tempString;
        }
        else
        {
            if (whichUI == "prevtrick")
            {
                UItrick_prev.Text = tempString;
            }
            else
            {
                if (whichUI == "time")
                {
                    // Resetting the color before writing undoes any change made to the timer's
                    // color since Start.
                    UItime.color = color_timer;
                    UItime.Text = tempString;
                }
                else
                {
                    if (whichUI == "score_current")
                    {
                        UIscore_current.Text = tempString;
                    }
                    else
                    {
                        if (whichUI == "score_total")
                        {
                            UIscore_total.Text = tempString;
                        }
                        else
                        {
                            if (whichUI == "multiplier")
                            {
                                UIbonus.Text = tempString;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows or hides HUD elements by key. message_show and message_hide also set the message
    /// toggle's state. balance_show reveals the meter and clears the bonus line, and balance_hide
    /// hides the meter and zeroes knobSpeed. Unknown keys do nothing.
    /// </summary>
    public virtual void toggle_button_state(string whichButton, string whatState)
    {
        if (whichButton == "stance")
        {
            UIstance.SetToggleState(whatState);
        }
        else
        {
            if (whichButton == "message_show")
            {
                UImessage.SetToggleState(whatState);
                // The visibility of the message comes from UImessage2's renderer; the toggle only
                // changes which state it shows.
                UImessage2.renderer.enabled = true;
            }
            else
            {
                if (whichButton == "balance_show")
                {
                    UImessage2.renderer.enabled = true;
                    UIbalance.renderer.enabled = true;
                    UIknob.renderer.enabled = true;
                    // Clears the bonus line so that an earlier combo's "PTS." text is not left
                    // showing beside the meter.
                    display_text(String.Empty, "multiplier");
                }
                else
                {
                    if (whichButton == "message_hide")
                    {
                        UImessage.SetToggleState(whatState);
                        UImessage2.renderer.enabled = false;
                    }
                    else
                    {
                        if (whichButton == "balance_hide")
                        {
                            UIbalance.renderer.enabled = false;
                            UIknob.renderer.enabled = false;
                            // Zeroing knobSpeed puts the next knob step back to the 0.02 minimum.
                            knobSpeed = 0;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scores one trick code. The code picks a base score and a display name. Codes trick1U through
    /// trick1 add 2.5 to the multiplier, trick2 codes and trickBU/trickBD add 2, and
    /// trickBL/trickBR add 1.5; the trick2 and trickB codes also show the balance UI. The base is
    /// then scaled down for repeats, added to gBaseScore, and the combo value is recomputed.
    /// </summary>
    public virtual void compute_base_score(string trickExecuted)
    {
        // Clearing trick_landed means a countdown that is already running will finish without
        // clearing the trick texts.
        trick_landed = false;
        int base_score;
        // An unrecognised code leaves base_score at 0 and leaves gCurrentTrick at its previous
        // value.
        base_score = default(int);
        if (trickExecuted == "trick1U")
        {
            base_score = 9;
            gCurrentTrick = "ROCKET AIR";
            // increase_multiplier recomputes the combo value right away using the old gBaseScore.
            // The compute_trick_total call at the end of this method brings the value up to date.
            increase_multiplier(2.5f);
        }
        else
        {
            if (trickExecuted == "trick1D")
            {
                base_score = 7;
                gCurrentTrick = "JAPAN";
                increase_multiplier(2.5f);
            }
            else
            {
                if (trickExecuted == "trick1L")
                {
                    base_score = 8;
                    gCurrentTrick = "JUDO";
                    increase_multiplier(2.5f);
                }
                else
                {
                    if (trickExecuted == "trick1R")
                    {
                        base_score = 8;
                        gCurrentTrick = "BACKSIDE AIR";
                        increase_multiplier(2.5f);
                    }
                    else
                    {
                        if (trickExecuted == "trick1")
                        {
                            base_score = 7;
                            gCurrentTrick = "METHOD";
                            increase_multiplier(2.5f);
                        }
                        else
                        {
                            if (trickExecuted == "trick1GU")
                            {
                                base_score = 5;
                                gCurrentTrick = "AIRWALK";
                            }
                            else
                            {
                                if (trickExecuted == "trick1GD")
                                {
                                    base_score = 5;
                                    gCurrentTrick = "BENIHANA";
                                }
                                else
                                {
                                    if (trickExecuted == "trick1GL")
                                    {
                                        base_score = 4;
                                        gCurrentTrick = "NO COMPLY";
                                    }
                                    else
                                    {
                                        if (trickExecuted == "trick1GR")
                                        {
                                            base_score = 6;
                                            gCurrentTrick = "HAND-FLIP";
                                        }
                                        else
                                        {
                                            if (trickExecuted == "trick1G")
                                            {
                                                base_score = 3;
                                                gCurrentTrick = "BONELESS";
                                            }
                                            else
                                            {
                                                if (trickExecuted == "trick2U")
                                                {
                                                    base_score = 5;
                                                    gCurrentTrick = "NOSE GRIND";
                                                    increase_multiplier(2);
                                                    // Grind codes switch the message to its Balance
                                                    // state and show the meter. From then on,
                                                    // balance_skater moves the knob while gScript
                                                    // reports a grind or balance.
                                                    toggle_button_state("message_show", "Balance");
                                                    toggle_button_state("balance_show", "Balance");
                                                }
                                                else
                                                {
                                                    if (trickExecuted == "trick2D")
                                                    {
                                                        base_score = 5;
                                                        gCurrentTrick = "5-0 GRIND";
                                                        increase_multiplier(2);
                                                        toggle_button_state("message_show", "Balance");
                                                        toggle_button_state("balance_show", "Balance");
                                                    }
                                                    else
                                                    {
                                                        if (trickExecuted == "trick2L")
                                                        {
                                                            base_score = 4;
                                                            gCurrentTrick = "NOSE SLIDE";
                                                            increase_multiplier(2);
                                                            toggle_button_state("message_show", "Balance");
                                                            toggle_button_state("balance_show", "Balance");
                                                        }
                                                        else
                                                        {
                                                            if (trickExecuted == "trick2R")
                                                            {
                                                                base_score = 4;
                                                                gCurrentTrick = "TAIL SLIDE";
                                                                increase_multiplier(2);
                                                                toggle_button_state("message_show", "Balance");
                                                                toggle_button_state("balance_show", "Balance");
                                                            }
                                                            else
                                                            {
                                                                if (trickExecuted == "trick2")
                                                                {
                                                                    base_score = 3;
                                                                    gCurrentTrick = "50/50";
                                                                    increase_multiplier(2);
                                                                    toggle_button_state("message_show", "Balance");
                                                                    toggle_button_state("balance_show", "Balance");
                                                                }
                                                                else
                                                                {
                                                                    if (trickExecuted == "trick3U")
                                                                    {
                                                                        base_score = 6;
                                                                        gCurrentTrick = "NOLLIE KICKFLIP";
                                                                    }
                                                                    else
                                                                    {
                                                                        if (trickExecuted == "trick3D")
                                                                        {
                                                                            base_score = 6;
                                                                            gCurrentTrick = "IMPOSSIBLE";
                                                                        }
                                                                        else
                                                                        {
                                                                            if (trickExecuted == "trick3L")
                                                                            {
                                                                                base_score = 4;
                                                                                gCurrentTrick = "HEELFLIP";
                                                                            }
                                                                            else
                                                                            {
                                                                                if (trickExecuted == "trick3R")
                                                                                {
                                                                                    base_score = 6;
                                                                                    gCurrentTrick = "NOLLIE HEELFLIP";
                                                                                }
                                                                                else
                                                                                {
                                                                                    if (trickExecuted == "trick3")
                                                                                    {
                                                                                        base_score = 4;
                                                                                        gCurrentTrick = "KICKFLIP";
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        if (trickExecuted == "trick4U")
                                                                                        {
                                                                                            base_score = 3;
                                                                                            gCurrentTrick = "NOLLIE";
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            if (trickExecuted == "trick4D")
                                                                                            {
                                                                                                // trick4D and trick4 score 2 but set the name to
                                                                                                // "none". As a result, format_string shows either a
                                                                                                // spin plus AIR or nothing, and compute_trick_total
                                                                                                // adds 2 more to gBaseScore when a multiplier is
                                                                                                // active.
                                                                                                base_score = 2;
                                                                                                gCurrentTrick = "none";
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                if (trickExecuted == "trick4L")
                                                                                                {
                                                                                                    base_score = 5;
                                                                                                    gCurrentTrick = "SHOVE-IT BS";
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    if (trickExecuted == "trick4R")
                                                                                                    {
                                                                                                        base_score = 5;
                                                                                                        gCurrentTrick = "SHOVE-IT FS";
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        if (trickExecuted == "trick4")
                                                                                                        {
                                                                                                            base_score = 2;
                                                                                                            gCurrentTrick = "none";
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            if (trickExecuted == "trickBU")
                                                                                                            {
                                                                                                                base_score = 2;
                                                                                                                gCurrentTrick = "NOSE MANUAL";
                                                                                                                increase_multiplier(2);
                                                                                                                toggle_button_state("message_show", "Balance");
                                                                                                                toggle_button_state(
                                                                                                                    "balance_show",
                                                                                                                    "Balance");
                                                                                                            }
                                                                                                            else
                                                                                                            {
                                                                                                                if (trickExecuted ==
                                                                                                                    "trickBD")
                                                                                                                {
                                                                                                                    base_score = 2;
                                                                                                                    gCurrentTrick =
                                                                                                                        "MANUAL";
                                                                                                                    increase_multiplier(
                                                                                                                        2);
                                                                                                                    toggle_button_state(
                                                                                                                        "message_show",
                                                                                                                        "Balance");
                                                                                                                    toggle_button_state(
                                                                                                                        "balance_show",
                                                                                                                        "Balance");
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    if (
                                                                                                                        trickExecuted ==
                                                                                                                        "trickBL")
                                                                                                                    {
                                                                                                                        base_score =
                                                                                                                            6;
                                                                                                                        gCurrentTrick =
                                                                                                                            "EGG PLANT";
                                                                                                                        // Plants add a smaller multiplier step, 1.5, than
                                                                                                                        // grinds and manuals do.
                                                                                                                        increase_multiplier(
                                                                                                                            1.5f);
                                                                                                                        toggle_button_state(
                                                                                                                            "message_show",
                                                                                                                            "Balance");
                                                                                                                        toggle_button_state(
                                                                                                                            "balance_show",
                                                                                                                            "Balance");
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        if (trickExecuted ==
                                                                                                                            "trickBR")
                                                                                                                        {
                                                                                                                            base_score =
                                                                                                                                6;
                                                                                                                            gCurrentTrick =
                                                                                                                                "HAND PLANT";
                                                                                                                            increase_multiplier(
                                                                                                                                1.5f);
                                                                                                                            toggle_button_state(
                                                                                                                                "message_show",
                                                                                                                                "Balance");
                                                                                                                            toggle_button_state(
                                                                                                                                "balance_show",
                                                                                                                                "Balance");
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Counts this trick. From the second counted trick of a combo onward, the text shown for
        // the previous trick moves to the prevtrick line.
        trick_count++;
        if (trick_count > 1)
        {
            gLastTrick = gTrickString;
            display_text(gTrickString, "prevtrick");
        }
        // The old text is saved before format_string overwrites gTrickString, so the two can be
        // compared for a repeat.
        gLastTrickString = gTrickString;
        float multiplier;
        multiplier = 1;
        // Builds the new trick text from gCurrentTrick and gScript.spinCount. The first argument
        // is not read on this path.
        format_string(gCurrentTrick, "newtrick");
        // The repeat test compares full texts. So the same trick with a different spin, e.g. "180
        // KICKFLIP" followed by "360 KICKFLIP", is not a repeat and resets trick_repeat to 0.
        if (gLastTrickString == gTrickString)
        {
            // Capped at 4. At that point the multiplier reaches 0 and further repeats score
            // nothing.
            trick_repeat = Mathf.Min(trick_repeat + 1, 4);
        }
        else
        {
            trick_repeat = 0;
        }
        // Repeat penalty: each consecutive repeat removes another quarter of the base. For
        // KICKFLIP at 4, the first repeat gives 3, the second 2, the third 1, and every one after
        // that 0.
        if (trick_repeat == 0)
        {
            multiplier = 1;
        }
        else
        {
            if (trick_repeat == 1)
            {
                multiplier = 0.75f;
            }
            else
            {
                if (trick_repeat == 2)
                {
                    multiplier = 0.5f;
                }
                else
                {
                    if (trick_repeat == 3)
                    {
                        multiplier = 0.25f;
                    }
                    else
                    {
                        if (trick_repeat == 4)
                        {
                            multiplier = 0;
                        }
                    }
                }
            }
        }
        // The cast truncates. For example, ROCKET AIR at 9 on its first repeat gives 9 * 0.75 =
        // 6.75, which becomes 6.
        base_score = (int) (base_score*multiplier);
        // gBaseScore is capped at 999999, while gTempScore is capped separately at 99999.
        gBaseScore = Mathf.Min(gBaseScore + base_score, 999999);
        // Recomputes with the new base. With no multiplier yet, the combo value simply equals
        // gBaseScore.
        compute_trick_total("current");
    }

    /// <summary>
    /// Builds display text and sends it to the HUD. For newtrick it joins the spin text to
    /// gCurrentTrick and stores the result in gTrickString. For currentscore and totalscore it
    /// left-pads a number string to 5 or 6 digits, and prevtrick does nothing.
    /// </summary>
    public virtual void format_string(string whatString, string whichUI)
    {
        string result;
        string spin_text;
        result = null;
        spin_text = null;
        // A spinCount of 1 to 6 maps to 180 times the count, from 180 up to 1080. Any other count
        // leaves spin_text null, which C# string concatenation treats as empty.
        if (gScript.spinCount == 1)
        {
            spin_text = "180";
        }
        else
        {
            if (gScript.spinCount == 2)
            {
                spin_text = "360";
            }
            else
            {
                if (gScript.spinCount == 3)
                {
                    spin_text = "540";
                }
                else
                {
                    if (gScript.spinCount == 4)
                    {
                        spin_text = "720";
                    }
                    else
                    {
                        if (gScript.spinCount == 5)
                        {
                            spin_text = "900";
                        }
                        else
                        {
                            if (gScript.spinCount == 6)
                            {
                                spin_text = "1080";
                            }
                        }
                    }
                }
            }
        }
        if (whichUI == "newtrick")
        {
            if (gCurrentTrick != "none")
            {
                // With spinCount 0 this gives a leading space, e.g. " KICKFLIP"; with spinCount 2
                // it gives "360 KICKFLIP".
                result = spin_text + " " + gCurrentTrick;
            }
            else
            {
                // A "none" trick only appears as an AIR when the skater spun; otherwise the
                // new-trick line is left blank.
                if (gScript.spinCount > 0)
                {
                    result = spin_text + " AIR";
                }
                else
                {
                    result = String.Empty;
                }
            }
            // gTrickString feeds the repeat test in compute_base_score and supplies the prevtrick
            // line for the next trick.
            gTrickString = result;
            display_text(result, "newtrick");
            return;
        }
        else
        {
            if (whichUI == "prevtrick")
            {
                // Does nothing here: compute_base_score writes the prevtrick line directly through
                // display_text.
                return;
            }
            else
            {
                // Pads to five digits, e.g. "42" becomes "00042". A string outside 1 to 5
                // characters leaves result null, and that null is passed to display_text. The
                // 99999 cap on gTempScore keeps combo values within five digits.
                if (whichUI == "currentscore")
                {
                    if (whatString.Length == 5)
                    {
                        result = whatString;
                    }
                    else
                    {
                        if (whatString.Length == 4)
                        {
                            result = "0" + whatString;
                        }
                        else
                        {
                            if (whatString.Length == 3)
                            {
                                result = "00" + whatString;
                            }
                            else
                            {
                                if (whatString.Length == 2)
                                {
                                    result = "000" + whatString;
                                }
                                else
                                {
                                    if (whatString.Length == 1)
                                    {
                                        result = "0000" + whatString;
                                    }
                                }
                            }
                        }
                    }
                    display_text(result, "score_current");
                }
                else
                {
                    // Pads to six digits, e.g. "1234" becomes "001234", which matches the 999999
                    // cap on gTotalScore. Other lengths leave result null.
                    if (whichUI == "totalscore")
                    {
                        if (whatString.Length == 6)
                        {
                            result = whatString;
                        }
                        else
                        {
                            if (whatString.Length == 5)
                            {
                                result = "0" + whatString;
                            }
                            else
                            {
                                if (whatString.Length == 4)
                                {
                                    result = "00" + whatString;
                                }
                                else
                                {
                                    if (whatString.Length == 3)
                                    {
                                        result = "000" + whatString;
                                    }
                                    else
                                    {
                                        if (whatString.Length == 2)
                                        {
                                            result = "0000" + whatString;
                                        }
                                        else
                                        {
                                            if (whatString.Length == 1)
                                            {
                                                result = "00000" + whatString;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        display_text(result, "score_total");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Updates or closes the combo by key. "current" recomputes gTempScore and shows it. "total"
    /// banks a positive gTempScore into gTotalScore and sets up the score roll. "reset" discards
    /// the combo and snaps both displays to their targets. Every path of total and reset leaves the
    /// combo state zeroed, and unknown keys do nothing.
    /// </summary>
    public virtual void compute_trick_total(string whichScore)
    {
        if (whichScore == "current")
        {
            // Without a multiplier, the combo is worth its base alone.
            if (!(gBaseMultiplier > 0))
            {
                gTempScore = gBaseScore;
            }
            else
            {
                // While a multiplier is active, each recompute made with a "none" trick adds 2 to
                // the base and counts as a trick. This is how trick4 and trick4D raise a combo's
                // score and its trick count.
                if (gCurrentTrick == "none")
                {
                    gBaseScore += 2;
                    trick_count++;
                }
                // Takes the truncated product, capped at 99999. For example, base 13 with
                // multiplier 2.5 gives 32.5, which is shown as 00032.
                gTempScore = (int) Mathf.Min(gBaseScore*gBaseMultiplier, 99999);
            }
            format_string(gTempScore.ToString(), "currentscore");
        }
        else
        {
            if (whichScore == "total")
            {
                // A combo worth 0 is discarded without touching the total or the displays.
                if (gTempScore > 0)
                {
                    gTotalScore = Mathf.Min(gTotalScore + gTempScore, 999999);
                    // Shows the breakdown only for multipliers above 1, e.g. "2.5 X 13 PTS.".
                    // Otherwise the bonus line is cleared, provided the combo counted at least one
                    // trick.
                    if (gBaseMultiplier > 1)
                    {
                        display_text(
                            gBaseMultiplier.ToString() + " X " + gBaseScore.ToString() + " PTS.",
                            "multiplier");
                    }
                    else
                    {
                        if (trick_count > 0)
                        {
                            display_text(String.Empty, "multiplier");
                        }
                    }
                    // If cCurrent is still above 0, the previous roll has not finished. The total
                    // display then jumps to gTotalScore minus this combo before the new roll
                    // begins.
                    if (cCurrent > 0)
                    {
                        format_string((gTotalScore - gTempScore).ToString(), "totalscore");
                    }
                    format_string(gTempScore.ToString(), "currentscore");
                    // Sets up the roll: cCurrent starts at the combo value and cTotal at the total
                    // without it. Once the countdown ends and hide_text sets isOkToRoll, both move
                    // one point per frame. For example, a 32-point combo on a total of 100 rolls
                    // 00032 down to 00000 and 000100 up to 000132 over 32 frames.
                    cCurrent = gTempScore;
                    cTotal = gTotalScore - gTempScore;
                    isOkToRoll = false;
                    gTempScore = 0;
                    trick_count = 0;
                    gCurrentTrick = "none";
                    gBaseScore = 0;
                    gBaseMultiplier = 0;
                }
                else
                {
                    gTempScore = 0;
                    trick_count = 0;
                    gCurrentTrick = "none";
                    gBaseScore = 0;
                    gBaseMultiplier = 0;
                }
            }
            else
            {
                // Drops the combo and ends any roll. With cCurrent at 0 and cTotal equal to
                // gTotalScore, hide_text has nothing left to move, and both displays show their
                // final values.
                if (whichScore == "reset")
                {
                    gCurrentTrick = "none";
                    gBaseScore = 0;
                    gBaseMultiplier = 0;
                    gTempScore = 0;
                    trick_count = 0;
                    cCurrent = 0;
                    cTotal = gTotalScore;
                    format_string(gTempScore.ToString(), "currentscore");
                    format_string(gTotalScore.ToString(), "totalscore");
                }
            }
        }
    }

    /// <summary>
    /// Ends a combo with a HUD message. "perfect" picks a message by combo size and banks the
    /// score, while "fail" and "reset" discard it. fail and reset always start the 150-frame
    /// countdown; perfect starts it only when at least one trick was counted. Any other state only
    /// hides the balance meter.
    /// </summary>
    public virtual void check_tricklist(string whatState)
    {
        // Hides the balance meter first on every call, whatever the state.
        toggle_button_state("balance_hide", "Balance");
        if (whatState == "perfect")
        {
            // More than one counted trick makes a combo, graded by multiplier: 8 or more, 4 or
            // more, or below 4. For example, a 4.5 multiplier from a trick1 code followed by a
            // trick2 code shows MegaCombo.
            if (trick_count > 1)
            {
                if (gBaseMultiplier >= 8)
                {
                    toggle_button_state("message_show", "MonsterCombo");
                }
                else
                {
                    if (gBaseMultiplier >= 4)
                    {
                        toggle_button_state("message_show", "MegaCombo");
                    }
                    else
                    {
                        if (gBaseMultiplier < 4)
                        {
                            toggle_button_state("message_show", "Combo");
                        }
                    }
                }
                isCount = true;
                // Sets 150 unpaused LateUpdate frames before hide_text clears the message and the
                // trick texts.
                reset_counter = 150;
                trick_landed = true;
            }
            else
            {
                if (trick_count > 0)
                {
                    int roll;
                    // The int overload of Random.Range excludes its maximum, so roll is 1 or 2 and
                    // each message has an even chance.
                    roll = UnityEngine.Random.Range(1, 3);
                    if (roll == 1)
                    {
                        toggle_button_state("message_show", "Awesome");
                    }
                    else
                    {
                        toggle_button_state("message_show", "Sick");
                    }
                    isCount = true;
                    reset_counter = 150;
                    trick_landed = true;
                }
            }
            // Banks the combo after the message is chosen, because compute_trick_total zeroes the
            // trick_count and gBaseMultiplier values that the choice reads.
            compute_trick_total("total");
        }
        else
        {
            if (whatState == "fail")
            {
                // A failed combo shows how many points were lost. A failure with one trick or
                // fewer just clears the HUD texts.
                if (trick_count > 1)
                {
                    toggle_button_state("message_show", "PointsLost");
                    // gTempScore is read here before compute_trick_total("reset") zeroes it.
                    display_text(gTempScore.ToString() + " PTS.", "multiplier");
                }
                else
                {
                    toggle_button_state("message_hide", "Disabled");
                    display_text(String.Empty, "newtrick");
                    display_text(String.Empty, "prevtrick");
                    display_text(String.Empty, "multiplier");
                }
                // Discards the combo's points; nothing is added to gTotalScore.
                compute_trick_total("reset");
                isCount = true;
                reset_counter = 150;
                trick_landed = true;
            }
            else
            {
                // Does the same clearing as a failed single trick, but without any message.
                if (whatState == "reset")
                {
                    toggle_button_state("message_hide", "Disabled");
                    display_text(String.Empty, "multiplier");
                    display_text(String.Empty, "newtrick");
                    display_text(String.Empty, "prevtrick");
                    display_text(String.Empty, "multiplier");
                    compute_trick_total("reset");
                    isCount = true;
                    reset_counter = 150;
                    trick_landed = true;
                }
            }
        }
    }

    /// <summary>
    /// Adds amount to gBaseMultiplier and recomputes the combo value at once, using whatever
    /// gBaseScore holds at that moment.
    /// </summary>
    public virtual void increase_multiplier(float amount)
    {
        gBaseMultiplier += amount;
        compute_trick_total("current");
    }

    /// <summary>
    /// Runs once per unpaused frame from LateUpdate. It counts down the post-trick timer and clears
    /// the HUD when it ends, re-shows the balance UI while the skater grinds or balances, and rolls
    /// the displayed scores.
    /// </summary>
    public virtual void hide_text()
    {
        if (isCount)
        {
            if (reset_counter > 0)
            {
                // Counts down from 150 to 0, one step per call; Max keeps the value from going
                // negative.
                reset_counter = Mathf.Max(reset_counter - 1, 0);
            }
            else
            {
                // compute_base_score clears trick_landed. So a trick scored during the countdown
                // keeps its texts on screen and leaves isCount set until the next check_tricklist
                // call.
                if (trick_landed)
                {
                    toggle_button_state("message_hide", "Disabled");
                    display_text(String.Empty, "newtrick");
                    display_text(String.Empty, "prevtrick");
                    display_text(String.Empty, "multiplier");
                    isCount = false;
                    reset_counter = 0;
                    // Only now may the score roll start, so the banked combo is shown unchanged
                    // for the whole countdown.
                    isOkToRoll = true;
                    trick_landed = false;
                }
            }
        }
        else
        {
            // Outside a countdown, keeps the balance message and meter visible on every frame the
            // skater script reports a grind or balance, even if something hid them.
            if (gScript.isGrind || gScript.isBalance)
            {
                toggle_button_state("message_show", "Balance");
                toggle_button_state("balance_show", "Balance");
            }
        }
        // Roll step: cCurrent falls by 1 and cTotal rises by 1 per frame until they reach 0 and
        // gTotalScore. Each is reformatted through format_string.
        if (isOkToRoll)
        {
            if (cCurrent > 0)
            {
                cCurrent = Mathf.Max(cCurrent - 1, 0);
                format_string(cCurrent.ToString(), "currentscore");
            }
            if (cTotal < gTotalScore)
            {
                cTotal = Mathf.Min(cTotal + 1, gTotalScore);
                format_string(cTotal.ToString(), "totalscore");
            }
        }
    }

    /// <summary>
    /// Moves the balance knob once per unpaused frame. Device tilt picks a direction, and a random
    /// push starts a centred knob off centre. While gScript reports a grind or balance, the knob
    /// slides by bi each frame; at 0.8 or beyond from 0 the skater is released and the combo fails.
    /// Otherwise the knob is held at x 0.
    /// </summary>
    public virtual void balance_skater()
    {
        // Mathf.Lerp clamps its factor to the range 0 to 1, so bi stays between 0.02 and 0.06.
        // With knobSpeed at 0 it is 0.02.
        bi = Mathf.Lerp(0.02f, 0.06f, knobSpeed);
        // A positive accelerometer y steers the knob left; zero or negative steers it right.
        if (!(Input.acceleration.y <= 0))
        {
            knobDir = "left";
        }
        else
        {
            knobDir = "right";
        }
        // The int overload gives values from -5 to 4. A centred knob is therefore pushed right on
        // 4 of the 10 values (1 to 4) and left on the other 6.
        int start_roll = UnityEngine.Random.Range(-5, 5);
        Vector3 knob_position;
        if (gScript.isGrind || gScript.isBalance)
        {
            // A knob at exactly 0 was centred by the branch below. The push overrides the tilt for
            // this frame, and the move that follows goes the same way, so the first frame shifts
            // the knob by 2 * bi, e.g. 0.04.
            if (UIknob.position.x == 0)
            {
                if (start_roll > 0)
                {
                    knob_position = UIknob.position;
                    knob_position.x += bi;
                    UIknob.position = knob_position;
                    knobDir = "right";
                }
                else
                {
                    knob_position = UIknob.position;
                    knob_position.x -= bi;
                    UIknob.position = knob_position;
                    knobDir = "left";
                }
            }
            // Inside the band the knob keeps moving by bi. Starting from centre at 0.02 per frame
            // with steady tilt, 0.04 + 38 * 0.02 reaches 0.8 on about the 39th frame.
            if (!(Mathf.Abs(UIknob.position.x) >= 0.8f))
            {
                if (knobDir == "left")
                {
                    knob_position = UIknob.position;
                    knob_position.x -= bi;
                    UIknob.position = knob_position;
                }
                else
                {
                    if (knobDir == "right")
                    {
                        knob_position = UIknob.position;
                        knob_position.x += bi;
                        UIknob.position = knob_position;
                    }
                }
            }
            else
            {
                // isBalance is checked before isGrind. Either way the skater script releases the
                // move and the combo fails, discarding its points.
                if (gScript.isBalance)
                {
                    gScript.release_balance_grind("balance", 1);
                    check_tricklist("fail");
                }
                else
                {
                    if (gScript.isGrind)
                    {
                        gScript.release_balance_grind("grind", 1);
                        check_tricklist("fail");
                    }
                }
            }
        }
        else
        {
            // Holding x at 0 while the skater is not grinding or balancing is what lets the
            // centred check above fire on the next grind or balance.
            knob_position = UIknob.position;
            knob_position.x = 0;
            UIknob.position = knob_position;
        }
    }

    /// <summary>
    /// Returns scores and HUD to the opening state for a new game, like Start but also zeroing
    /// gTotalScore. gLastTrickString, trick_repeat, trick_landed and knobSpeed are left as they
    /// are.
    /// </summary>
    public virtual void restart_game()
    {
        gTotalScore = 0;
        gTempScore = 0;
        gBaseScore = 0;
        gBaseMultiplier = 0;
        gCurrentTrick = "none";
        gLastTrick = "none";
        gTrickString = String.Empty;
        UIscore_total.Text = "000000";
        UIscore_current.Text = "00000";
        UItrick_new.Text = String.Empty;
        UItrick_prev.Text = String.Empty;
        UItime.Text = "05:00";
        UIbonus.Text = String.Empty;
        UIstance.SetToggleState("Regular");
        UImessage.SetToggleState("TimeUp");
        UIbalance.renderer.enabled = false;
        UIknob.renderer.enabled = false;
        UImessage.renderer.enabled = false;
        color_timer = UItime.color;
        trick_count = 0;
        reset_counter = 0;
        isCount = false;
        bi = 0.001f;
        cTotal = 0;
        cCurrent = 0;
        isOkToRoll = false;
    }

    public virtual void Main()
    {
    }
}
