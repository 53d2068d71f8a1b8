/*
 * Supplies fixed metric unit suffixes for displayed values. Every method returns a constant, and
 * the class holds no state.
 */
namespace ZallaLix.App.Classes
{
   public class Units
    {
        public string TempUnit()
        {
            return "°C";
        }

        /// <summary>
        /// The leading space separates the unit from the number, while °C and % attach directly to
        /// it.
        /// </summary>
        public string PrecipUnit()
        {
            return " mm";
        }

        public string WindUnit()
        {
            return " km/h";
        }

        public string PressureUnit()
        {
            return " hPa";
        }

        public string HumidityUnit()
        {
            return "%";
        }
    }
}
