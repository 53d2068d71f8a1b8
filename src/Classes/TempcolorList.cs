/*
 * Maps whole-degree temperatures to display colors from a fixed palette built in the constructor.
 * The palette runs from pale tones through purple and blue, then green, yellow and orange, to
 * deeper reds. Callers pass a temperature to GetTempColor, which offsets it into the list, so the
 * constructor's insertion order is what ties each color to its temperature.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace ZallaLix.App.Classes
{
    public class TempcolorList
    {
        /// <summary>
        /// Holds 69 colors in order of rising temperature; position i belongs to temperature i -
        /// 22.
        /// </summary>
        private List<Color> colorList;

        /// <summary>
        /// Builds the whole palette up front, so every lookup afterwards is a plain list index with
        /// no further computation.
        /// </summary>
        public TempcolorList()
        {
            colorList = new List<Color>();
            // Each Add must stay in sequence; inserting or removing one shifts every later
            // temperature onto a different color.
            colorList.Add(Color.FromRgb(238, 238, 238)); //-22
            colorList.Add(Color.FromRgb(221, 187, 221));//-21
            colorList.Add(Color.FromRgb(204, 153, 204));//-20
            colorList.Add(Color.FromRgb(187, 102, 187));//-19
            colorList.Add(Color.FromRgb(153, 68, 153)); //-18
            colorList.Add(Color.FromRgb(136, 17, 136)); //-17
            colorList.Add(Color.FromRgb(119, 0, 136)); //-16
            colorList.Add(Color.FromRgb(102, 0, 136)); //-15
            colorList.Add(Color.FromRgb(68, 0, 136)); // -14
            colorList.Add(Color.FromRgb(51, 0, 136)); // -13
            colorList.Add(Color.FromRgb(34, 0, 136)); // -12
            colorList.Add(Color.FromRgb(17, 0, 136)); // -11
            colorList.Add(Color.FromRgb(0, 0, 136)); // -10
            colorList.Add(Color.FromRgb(0, 17, 153)); // -9
            colorList.Add(Color.FromRgb(0, 34, 153)); // -8
            colorList.Add(Color.FromRgb(0, 51, 170)); // -7
            colorList.Add(Color.FromRgb(0, 51, 187)); // -6
            colorList.Add(Color.FromRgb(0, 68, 204)); // -5
            colorList.Add(Color.FromRgb(0, 85, 204)); // -4
            colorList.Add(Color.FromRgb(0, 102, 221)); // -3   
            colorList.Add(Color.FromRgb(0, 102, 238)); // -2
            colorList.Add(Color.FromRgb(0, 119, 238)); //-1
            colorList.Add(Color.FromRgb(0, 102, 85)); //-0
            colorList.Add(Color.FromRgb(0, 119, 85)); //1
            colorList.Add(Color.FromRgb(0, 136, 68)); //2
            colorList.Add(Color.FromRgb(0, 153, 51)); //3
            colorList.Add(Color.FromRgb(0, 170, 51)); //4
            colorList.Add(Color.FromRgb(0, 170, 34)); //5
            colorList.Add(Color.FromRgb(0, 187, 17)); //6
            // Neighbouring entries can share a color (6 and 7 here, 36 and 37 below), so a color
            // does not always point back to a single temperature.
            colorList.Add(Color.FromRgb(0, 187, 17)); //7
            colorList.Add(Color.FromRgb(17, 221, 0)); //8
            colorList.Add(Color.FromRgb(34, 221, 0)); //9
            colorList.Add(Color.FromRgb(68, 221, 0)); //10
            colorList.Add(Color.FromRgb(102, 221, 0)); //11
            colorList.Add(Color.FromRgb(119, 221, 0)); //12
            colorList.Add(Color.FromRgb(153, 221, 0)); //13
            colorList.Add(Color.FromRgb(170, 221, 0)); //14
            colorList.Add(Color.FromRgb(204, 221, 0)); //15
            colorList.Add(Color.FromRgb(221, 238, 0)); //16
            colorList.Add(Color.FromRgb(238, 238, 0)); //17
            colorList.Add(Color.FromRgb(255, 218, 0)); //18
            colorList.Add(Color.FromRgb(255, 198, 0)); //19
            colorList.Add(Color.FromRgb(255, 178, 0)); //20
            colorList.Add(Color.FromRgb(255, 159, 0));  // 21
            colorList.Add(Color.FromRgb(255, 139, 0)); //22
            colorList.Add(Color.FromRgb(255, 119, 0)); //23
            colorList.Add(Color.FromRgb(255, 99, 0)); //24
            colorList.Add(Color.FromRgb(255, 80, 0));//25
            colorList.Add(Color.FromRgb(255, 60, 0));//26
            colorList.Add(Color.FromRgb(255, 40, 0));//27
            colorList.Add(Color.FromRgb(255, 20, 0));//28
            colorList.Add(Color.FromRgb(255, 0, 0));//29
            colorList.Add(Color.FromRgb(238, 0, 0));//30
            colorList.Add(Color.FromRgb(221, 0, 0));//31
            colorList.Add(Color.FromRgb(204, 0, 0));//32
            colorList.Add(Color.FromRgb(187, 0, 0));//33
            colorList.Add(Color.FromRgb(170, 0, 0));//34
            colorList.Add(Color.FromRgb(153, 0, 0));//35
            colorList.Add(Color.FromRgb(136, 0, 0));//36
            colorList.Add(Color.FromRgb(136, 0, 0)); //37
            colorList.Add(Color.FromRgb(128, 0, 0));//38
            colorList.Add(Color.FromRgb(120, 0, 0));//39
            colorList.Add(Color.FromRgb(112, 0, 0));//40
            colorList.Add(Color.FromRgb(104, 0, 0));//41
            colorList.Add(Color.FromRgb(96, 0, 0)); //42
            colorList.Add(Color.FromRgb(88, 0, 0));//43
            colorList.Add(Color.FromRgb(80, 0, 0));//44
            colorList.Add(Color.FromRgb(72, 0, 0));//45
            colorList.Add(Color.FromRgb(64, 0, 0));//46
        }


        /// <summary>
        /// Accepts temperatures from -22 to 46 inclusive; anything outside that range falls outside
        /// the list and the indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public Color GetTempColor(int temperature)
        {
            // Shifts the temperature by 22 so the lowest one lands on index 0. For example, 25
            // becomes index 47, which is (255, 80, 0), and -22 becomes index 0.
            return colorList[temperature + 22];
        }
    }
}
