/*
 * Tallies one run's judgements, combo and score. Add counts the judgement. A non-Miss extends the
 * combo, updates maxCombo and adds score with light feedback; a Miss resets the combo, with
 * stronger feedback only when a combo was actually broken.
 */
using UnityEngine;

public class ResultPoints {
    public int[] evals;
    public int combo;
    public int maxCombo;
    public int score;
    public enum Grade {
        None,
        C,
        B,
        A,
        S,

        Total
    }
    public Grade grade;

    public ResultPoints() {
        // There is one counter for each Note.Eval value before Total.
        evals= new int[(int)Note.Eval.Total];
    }

    public int Get(Note.Eval eval) {
        return evals[(int)eval];
    }

    public int GetNotesTotal() {
        int total= 0;
        foreach(int item in evals)total+= item;
        return total;
    }

    public void Add(Note.Eval eval) {
        evals[(int)eval]++;
        if(eval != Note.Eval.Miss) {
            combo++;
            maxCombo= ExMath.ClampMin(maxCombo, combo); 
            // Score per hit is eval index × 10 × (1 + 0.25 × level index + 0.25 × speed index) ×
            // combo factor, with the combo factor clamped to 1–50. For example, eval 3, level 1,
            // speed 0 and combo 4 give 30 × 1.25 × 2 = 75. The combo factor reaches its cap at
            // combo 100.
            float evalToScore= (int)eval * 10.0f;
            float scorePower= (1.0f + (int)Game.GetLevel() * 0.250f + (int)Game.GetSpeed() * 0.250f);
            float comboPower= ExMath.Clamp(combo * 0.5f, 1.0f, 50.0f);
            int totalGet= (int)(evalToScore * scorePower * comboPower);
            score+= totalGet;
            Debug.Log("Score+" + totalGet + " points=" + evalToScore + " lvlSpdPower=" + scorePower + " comboPower=" + comboPower + "(" + combo);

            VibManager.VibXS();
            CameraUtil.Shake(Runner.I.speed * 0.005f, 0.00390625f);
        }
        else {
            if(combo > 0) {
                VibManager.VibL();
                CameraUtil.ShakeS();
            }
            combo= 0;
        }
    }
}
