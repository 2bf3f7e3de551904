/*
 * Drives an EV3 robot along a line course. Ports 2 and 3 give reflected-light readings for line
 * following, and port 4 gives colour codes for markers. _Main runs in stages: it probes each black
 * crossing until the spin test at one sets deadEnd, then backs up and reads ten marker codes into
 * markers. It rotates that list by the junction count, drives the course acting on each code, and
 * returns through it in reverse with left and right swapped. All stages share the static fields,
 * with black as the single dark threshold, and call line, left, right, around and go for movement.
 */
using Microsoft.SmallBasic.Library.Internal;
using Microsoft.SmallBasic.Library;
using SmallBasicEV3Extension;
internal sealed class _SmallBasicProgram
{
    /// <summary>
    /// Steering factor that line applies to the port 2 minus port 3 difference.
    /// </summary>
    private static Primitive gain;
    private static Primitive gray;
    /// <summary>
    /// Base power that line gives both motors before steering.
    /// </summary>
    private static Primitive speed;
    /// <summary>
    /// Reflected-light percent that counts as black on ports 2 and 3; most wait loops run while a
    /// reading stays above it, so they end at 9 or less.
    /// </summary>
    private static Primitive black;
    /// <summary>
    /// Set to 1 only in the first stage, when port 2 reads below black after the probe spin, which
    /// ends that stage's loop.
    /// </summary>
    private static Primitive deadEnd;
    /// <summary>
    /// Counts every stop of the first stage, including the one that sets deadEnd.
    /// </summary>
    private static Primitive junctions;
    private static Primitive error;
    /// <summary>
    /// Loop index shared by the reading pass, the outward pass and the return pass; each of them
    /// resets it first.
    /// </summary>
    private static Primitive i;
    /// <summary>
    /// Small Basic array of port 4 codes keyed 1 to 10; keys 11 and 12 serve as scratch during the
    /// rotation.
    /// </summary>
    private static Primitive markers;
    private static Primitive last;
    internal static void _Main()
    {
        SmallBasicApplication.BeginProgram();
        gain=0.7;
        gray=28;
        speed=30;
        SmallBasicEV3Extension.Sensor.SetMode(1,0);
        SmallBasicEV3Extension.Sensor.SetMode(2,0);
        // B's direction is inverted for the rest of the run, so every B power below acts with its
        // sign reversed.
        SmallBasicEV3Extension.Motor.Invert("b");
        // Port 4 is put in mode 2, whose readings ReadRawValue(4,0) later returns as the
        // whole-number codes compared with 2, 3, 4 and 5.
        SmallBasicEV3Extension.Sensor.SetMode(4,2);
        black=9;
        deadEnd=0;
        junctions=0;
        // Each pass follows to a port 3 crossing, steps across with go, then spins up to 62
        // degrees of motor B looking for black on port 2.
        while (deadEnd!=1)
        {
            while (SmallBasicEV3Extension.Sensor.ReadPercent(3)>black)
            {
                line();
            }
            SmallBasicEV3Extension.Motor.Stop("BC","true");
            // The number of junctions met before the dead end later picks how the marker list is
            // shifted.
            junctions=junctions+1;
            go();
            SmallBasicEV3Extension.Motor.ResetCount("BC");
            // The spin ends when B has turned 62 degrees or port 2 reads exactly 9; only a reading
            // below 9 afterwards counts as the dead end.
            while (Primitive.op_And(SmallBasicEV3Extension.Motor.GetCount("B")<62,SmallBasicEV3Extension.Sensor.ReadPercent(2)!=black))
            {
                SmallBasicEV3Extension.Motor.StartSync("bc",20,-20);
            }
            SmallBasicEV3Extension.Motor.Stop("BC","false");
            if (SmallBasicEV3Extension.Sensor.ReadPercent(2)<black)
            {
                deadEnd=1;
                around();
            }
            // Spins 62 degrees back the other way; this also runs after around.
            SmallBasicEV3Extension.Motor.MoveSync("BC",-20,20,62,"true");
        }
        // Backs up at speed -20 until port 3 reaches black again, then waits 5 seconds before the
        // reading pass.
        while (SmallBasicEV3Extension.Sensor.ReadPercent(3)>black)
        {
            SmallBasicEV3Extension.Motor.Start("BC",-20);
        }
        SmallBasicEV3Extension.Motor.Stop("BC","true");
        Program.Delay(5000);
        // Drives straight until port 2 reads 10 or less, which is slightly lighter than the black
        // threshold of 9 used elsewhere.
        while (SmallBasicEV3Extension.Sensor.ReadPercent(2)>10)
        {
            SmallBasicEV3Extension.Motor.StartPower("BC",20);
        }
        SmallBasicEV3Extension.Motor.Stop("BC","true");
        SmallBasicEV3Extension.Motor.ResetCount("BC");
        // Uses the average of the B and C counts, so steering that moves one wheel more than the
        // other still measures distance; the follow stops at 32 degrees of that average.
        while ((SmallBasicEV3Extension.Motor.GetCount("B")+SmallBasicEV3Extension.Motor.GetCount("c"))/2<32)
        {
            line();
        }
        SmallBasicEV3Extension.Motor.Stop("BC","false");
        i=1;
        while (i<=10)
        {
            Program.Delay(300);
            // The colour is read before moving on, so markers[i] holds the marker under the sensor
            // at this stop, i from 1 to 10.
            markers=Primitive.SetArrayValue(SmallBasicEV3Extension.Sensor.ReadRawValue(4,0),markers,i);
            SmallBasicEV3Extension.Motor.ResetCount("BC");
            while ((SmallBasicEV3Extension.Motor.GetCount("B")+SmallBasicEV3Extension.Motor.GetCount("c"))/2<62)
            {
                line();
            }
            SmallBasicEV3Extension.Motor.Stop("BC","false");
            // Creeps at power 20 past the 62 degrees while the code is below 3 and not 2. It stops
            // on a code of 2, any code of 3 or more, or at an average of 78 degrees, which is at
            // most 16 degrees further.
            while (Primitive.op_And(Primitive.op_And(Primitive.op_And(Primitive.op_And(SmallBasicEV3Extension.Sensor.ReadRawValue(4,0)!=2,SmallBasicEV3Extension.Sensor.ReadRawValue(4,0)!=4),SmallBasicEV3Extension.Sensor.ReadRawValue(4,0)!=5),SmallBasicEV3Extension.Sensor.ReadRawValue(4,0)<3),(SmallBasicEV3Extension.Motor.GetCount("B")+SmallBasicEV3Extension.Motor.GetCount("c"))/2<78))
            {
                SmallBasicEV3Extension.Motor.StartPower("BC",20);
            }
            SmallBasicEV3Extension.Motor.Stop("BC","false");
            i=i+1;
        }
        // Prints the ten codes in a column at x 10, with y from 10 to 100 in steps of 10.
        SmallBasicEV3Extension.LCD.Clear();
        SmallBasicEV3Extension.LCD.Text(1,10,10,1,Primitive.GetArrayValue(markers,1));
        SmallBasicEV3Extension.LCD.Text(1,10,20,1,Primitive.GetArrayValue(markers,2));
        SmallBasicEV3Extension.LCD.Text(1,10,30,1,Primitive.GetArrayValue(markers,3));
        SmallBasicEV3Extension.LCD.Text(1,10,40,1,Primitive.GetArrayValue(markers,4));
        SmallBasicEV3Extension.LCD.Text(1,10,50,1,Primitive.GetArrayValue(markers,5));
        SmallBasicEV3Extension.LCD.Text(1,10,60,1,Primitive.GetArrayValue(markers,6));
        SmallBasicEV3Extension.LCD.Text(1,10,70,1,Primitive.GetArrayValue(markers,7));
        SmallBasicEV3Extension.LCD.Text(1,10,80,1,Primitive.GetArrayValue(markers,8));
        SmallBasicEV3Extension.LCD.Text(1,10,90,1,Primitive.GetArrayValue(markers,9));
        SmallBasicEV3Extension.LCD.Text(1,10,100,1,Primitive.GetArrayValue(markers,10));
        // Rotates the list one place toward higher keys: codes a to j in keys 1 to 10 become j, a,
        // b and so on up to i, and key 11 keeps the old key 10 value.
        if (junctions==1)
        {
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,10),markers,11);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,9),markers,10);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,8),markers,9);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,7),markers,8);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,6),markers,7);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,5),markers,6);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,4),markers,5);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,3),markers,4);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,2),markers,3);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,1),markers,2);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,11),markers,1);
        }
        else if (junctions==2)
        {
            // Rotates by two places: a to j becomes i, j, a and so on up to h, with keys 11 and 12
            // holding the old 9 and 10. Any other junction count leaves the list unchanged.
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,9),markers,11);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,10),markers,12);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,8),markers,10);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,7),markers,9);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,6),markers,8);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,5),markers,7);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,4),markers,6);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,3),markers,5);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,2),markers,4);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,1),markers,3);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,11),markers,1);
            markers=Primitive.SetArrayValue(Primitive.GetArrayValue(markers,12),markers,2);
        }
        Program.Delay(2000);
        // Outward pass: at each port 3 crossing, the code for that key picks the move. A 5 turns
        // around, a 4 steps across then turns left, a 2 steps across then turns right, and any
        // other code just steps across.
        i=1;
        while (i<=10)
        {
            while (SmallBasicEV3Extension.Sensor.ReadPercent(3)>black)
            {
                line();
            }
            SmallBasicEV3Extension.Motor.Stop("BC","true");
            if (Primitive.GetArrayValue(markers,i)==5)
            {
                around();
            }
            else if (Primitive.GetArrayValue(markers,i)==4)
            {
                go();
                left();
            }
            else if (Primitive.GetArrayValue(markers,i)==2)
            {
                go();
                right();
            }
            else
            {
                go();
            }
            // Follows on to the next crossing without stopping the motors, so the next pass's
            // first follow loop returns at once while port 3 still reads black.
            while (SmallBasicEV3Extension.Sensor.ReadPercent(3)>black)
            {
                line();
            }
            i=i+1;
        }
        // last is the lowest marker index driven on the way back; the values come from the first
        // marker's colour. The end sequence below assumes the robot stops at that index.
        if (Primitive.GetArrayValue(markers,1)==5)
        {
            last=3;
        }
        else if (Primitive.GetArrayValue(markers,1)==2)
        {
            last=2;
        }
        else if (Primitive.GetArrayValue(markers,1)==3)
        {
            last=1;
        }
        else
        {
            last=2;
        }
        // Turns around and sounds a short c4 before retracing the course.
        around();
        SmallBasicEV3Extension.Speaker.Note(100,"c4",30);
        // Return pass walks keys from 10 down to last. Because the robot faces the other way, a 4
        // now turns right and a 2 turns left, while 5 and other codes act as before.
        i=10;
        while (i>=last)
        {
            while (SmallBasicEV3Extension.Sensor.ReadPercent(3)>black)
            {
                line();
            }
            SmallBasicEV3Extension.Motor.Stop("BC","true");
            if (Primitive.GetArrayValue(markers,i)==5)
            {
                around();
            }
            else if (Primitive.GetArrayValue(markers,i)==4)
            {
                go();
                right();
            }
            else if (Primitive.GetArrayValue(markers,i)==2)
            {
                go();
                left();
            }
            else
            {
                go();
            }
            i=i-1;
        }
        // A longer c4 marks the end of the return pass.
        SmallBasicEV3Extension.Speaker.Note(100,"c4",100);
        // The end route depends on the code in key 1. A 5 just follows to the next crossing, a 2
        // takes the right-first route below, and any other code takes the left-first route. In
        // both of those routes, a 5 in key 2 first backs up 110 degrees.
        if (Primitive.GetArrayValue(markers,1)==5)
        {
            while (SmallBasicEV3Extension.Sensor.ReadPercent(3)>black)
            {
                line();
            }
            SmallBasicEV3Extension.Motor.Stop("BC","true");
        }
        else if (Primitive.GetArrayValue(markers,1)!=2)
        {
            if (Primitive.GetArrayValue(markers,2)==5)
            {
                SmallBasicEV3Extension.Motor.Move("BC",-20,110,"true");
            }
            left();
            while (SmallBasicEV3Extension.Sensor.ReadPercent(3)>black)
            {
                line();
            }
            SmallBasicEV3Extension.Motor.Stop("BC","true");
            go();
            while (SmallBasicEV3Extension.Sensor.ReadPercent(3)>black)
            {
                line();
            }
            SmallBasicEV3Extension.Motor.Stop("BC","true");
            go();
            while (SmallBasicEV3Extension.Sensor.ReadPercent(3)>black)
            {
                line();
            }
            SmallBasicEV3Extension.Motor.Stop("BC","true");
            go();
            left();
            while (SmallBasicEV3Extension.Sensor.ReadPercent(3)>black)
            {
                line();
            }
            SmallBasicEV3Extension.Motor.Stop("BC","true");
        }
        else if (Primitive.GetArrayValue(markers,1)==2)
        {
            if (Primitive.GetArrayValue(markers,2)==5)
            {
                SmallBasicEV3Extension.Motor.Move("BC",-20,110,"true");
            }
            right();
            while (SmallBasicEV3Extension.Sensor.ReadPercent(3)>black)
            {
                line();
            }
            SmallBasicEV3Extension.Motor.Stop("BC","true");
            go();
            left();
            while (SmallBasicEV3Extension.Sensor.ReadPercent(3)>black)
            {
                line();
            }
            SmallBasicEV3Extension.Motor.Stop("BC","true");
            go();
            left();
            while (SmallBasicEV3Extension.Sensor.ReadPercent(3)>black)
            {
                line();
            }
            SmallBasicEV3Extension.Motor.Stop("BC","true");
            go();
            while (SmallBasicEV3Extension.Sensor.ReadPercent(3)>black)
            {
                line();
            }
            SmallBasicEV3Extension.Motor.Stop("BC","true");
        }
        // Final 400 degrees forward at power 20 with brake, then the program ends.
        SmallBasicEV3Extension.Motor.Move("BC",20,400,"true");
        TextWindow.PauseIfVisible();
        SmallBasicApplication.EndProgram();
    }
    /// <summary>
    /// Sets the powers once and returns, so each caller repeats it in a loop and stops B and C
    /// itself once its own condition is met.
    /// </summary>
    internal static void line()
    {
        // error is the reflected-light difference of port 2 and port 3, scaled by gain to steer.
        // With speed=30, gain=0.7 and readings 40 and 20, error=20, so C runs at 16 and B at 44.
        error=SmallBasicEV3Extension.Sensor.ReadPercent(2)-SmallBasicEV3Extension.Sensor.ReadPercent(3);
        // C is slowed and B sped up by the same amount, so the average power stays at speed.
        SmallBasicEV3Extension.Motor.StartPower("C",speed-(error*gain));
        SmallBasicEV3Extension.Motor.StartPower("B",speed+(error*gain));
    }
    /// <summary>
    /// Spins 230 degrees without braking, keeps spinning the same way until port 3 reads black,
    /// brakes, then spins 60 degrees back. right mirrors this on port 2 with opposite powers.
    /// </summary>
    internal static void left()
    {
        SmallBasicEV3Extension.Motor.MoveSync("BC",-20,20,230,"false");
        while (SmallBasicEV3Extension.Sensor.ReadPercent(3)>black)
        {
            SmallBasicEV3Extension.Motor.StartSync("BC",-20,20);
        }
        SmallBasicEV3Extension.Motor.Stop("bc","true");
        SmallBasicEV3Extension.Motor.MoveSync("BC",20,-20,60,"true");
    }
    internal static void right()
    {
        SmallBasicEV3Extension.Motor.MoveSync("BC",20,-20,230,"false");
        while (SmallBasicEV3Extension.Sensor.ReadPercent(2)>black)
        {
            SmallBasicEV3Extension.Motor.StartSync("BC",20,-20);
        }
        SmallBasicEV3Extension.Motor.Stop("bc","true");
        SmallBasicEV3Extension.Motor.MoveSync("BC",-20,20,60,"true");
    }
    /// <summary>
    /// Spins 140 degrees, then keeps spinning while port 2 reads under 35 so the sensor first
    /// leaves dark, and only then spins until it reads black. Without the first loop, a sensor
    /// already on dark would end the search at once. It ends with the same 60-degree spin back as
    /// right.
    /// </summary>
    internal static void around()
    {
        SmallBasicEV3Extension.Motor.MoveSync("BC",20,-20,140,"false");
        while (SmallBasicEV3Extension.Sensor.ReadPercent(2)<35)
        {
            SmallBasicEV3Extension.Motor.StartSync("BC",20,-20);
        }
        while (SmallBasicEV3Extension.Sensor.ReadPercent(2)>black)
        {
            SmallBasicEV3Extension.Motor.StartSync("BC",20,-20);
        }
        SmallBasicEV3Extension.Motor.Stop("BC","true");
        SmallBasicEV3Extension.Motor.MoveSync("BC",-20,20,60,"true");
    }
    /// <summary>
    /// Moves both motors 70 degrees at power 40 with brake. In both marker passes, every branch
    /// except the code 5 one calls it first.
    /// </summary>
    internal static void go()
    {
        SmallBasicEV3Extension.Motor.Move("BC",40,70,"true");
    }
}
