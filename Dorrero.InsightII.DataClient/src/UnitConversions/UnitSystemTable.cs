/*
 * Maps measurement units to display suffixes and to converters between metric units and their
 * imperial pairs. A static constructor fills six dictionaries once, before first use: suffix
 * strings for metric, imperial and neutral units, metric-to-imperial and imperial-to-metric unit
 * pairs, and one converter per metric unit. Converters are stored only per metric unit, and
 * GetImperialConverter reaches them through the imperial-to-metric map. Only GetImperialUnit
 * tolerates an unmapped unit; every other lookup throws KeyNotFoundException for one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.DataClient.UnitConversions
{
    class UnitSystemTable
    {
       
        static Dictionary<MetricUnit, string> _metricUnitStringMap;
        static Dictionary<ImperialUnit, string> _imperialUnitSuffixStringMap;
        static Dictionary<NeutralUnit, string> _neutralUnitStringSuffixMap;
        /// <summary>
        /// This table and the inverse below are two separate hand-written tables; a unit added to
        /// one must be added to the other to keep GetImperialUnit and GetImperialConverter in step.
        /// </summary>
        static Dictionary<MetricUnit, ImperialUnit> _metricUnitToImperialUnitMap;
        static Dictionary<ImperialUnit, MetricUnit> _imperialUnitToMetricUnitMap;
        /// <summary>
        /// One IUnitConverter per metric unit; besides factor converters it holds a
        /// FahrenheitConverter for Degc, which needs an offset as well as a factor.
        /// </summary>
        static Dictionary<MetricUnit, IUnitConverter> _metricMultFactors;

        #region Utility Methods
        /// <summary>
        /// Falls back to ImperialUnit.Undefined instead of throwing for any MetricUnit outside the
        /// twelve mapped in the static constructor.
        /// </summary>
        static public ImperialUnit GetImperialUnit(MetricUnit metricUnit)
        {
            ImperialUnit imperialUnit;

            if (!_metricUnitToImperialUnitMap.TryGetValue(metricUnit, out imperialUnit))
            {
                imperialUnit = ImperialUnit.Undefined;
            }

            return imperialUnit;
        }

        /// <summary>
        /// Uses an indexer lookup, so an unmapped unit throws KeyNotFoundException; for example,
        /// MetricUnit.Nm gives "N m".
        /// </summary>
        static public string GetMetricUnitSuffixString(MetricUnit metricUnit)
        {
            return _metricUnitStringMap[metricUnit];
        }

        /// <summary>
        /// Uses an indexer lookup, so an unmapped unit, ImperialUnit.Undefined included, throws
        /// KeyNotFoundException.
        /// </summary>
        static public string GetImperialUnitSuffixString(ImperialUnit imperialUnit)
        {
            return _imperialUnitSuffixStringMap[imperialUnit];
        }


        /// <summary>
        /// Neutral units have no imperial pair and no converter; this suffix is the only data held
        /// for them.
        /// </summary>
        static public string GetNeutralUnitSuffixString(NeutralUnit neutralUnit)
        {
            return _neutralUnitStringSuffixMap[neutralUnit];
        }

        static public IUnitConverter GetMetricConverter(MetricUnit metricUnit)
        {
            return _metricMultFactors[metricUnit];
        }

        /// <summary>
        /// Makes two lookups: ImperialUnit.Psi maps to MetricUnit.Bar, which yields the converter
        /// with factor 14.503774. An imperial unit missing from either table throws
        /// KeyNotFoundException.
        /// </summary>
        static public IUnitConverter GetImperialConverter(ImperialUnit imperialUnit)
        {
            return GetMetricConverter(_imperialUnitToMetricUnitMap[imperialUnit]);
        }
        #endregion

        #region UnitSystemTalbe Initialisation

        /// <summary>
        /// Runs once, before the first use of any static member; no member of this class changes
        /// the tables afterwards.
        /// </summary>
        static UnitSystemTable()
        {
            
            _metricUnitStringMap = new Dictionary<MetricUnit, string>();
            _imperialUnitSuffixStringMap = new Dictionary<ImperialUnit, string>();
            _neutralUnitStringSuffixMap = new Dictionary<NeutralUnit, string>();
            _metricUnitToImperialUnitMap = new Dictionary<MetricUnit, ImperialUnit>();
            _imperialUnitToMetricUnitMap = new Dictionary<ImperialUnit, MetricUnit>();
            _metricMultFactors = new Dictionary<MetricUnit, IUnitConverter>();

            #region Metric Unit String Map
            //create the metric unit string map
            //
            _metricUnitStringMap[MetricUnit.Bar] = "Bar";
            _metricUnitStringMap[MetricUnit.Cm] = "cm";
            _metricUnitStringMap[MetricUnit.Degc] = "°C";
            _metricUnitStringMap[MetricUnit.Kg] = "Kg";
            _metricUnitStringMap[MetricUnit.Lph] = "L/Hour";
            _metricUnitStringMap[MetricUnit.Lpm] = "L/min";
            _metricUnitStringMap[MetricUnit.M] = "m";
            _metricUnitStringMap[MetricUnit.Mps] = "m/s"; 
            _metricUnitStringMap[MetricUnit.Mm] = "mm";
            _metricUnitStringMap[MetricUnit.Mmps] = "mm/s";
            _metricUnitStringMap[MetricUnit.N] = "N";
            _metricUnitStringMap[MetricUnit.Nm] = "N m";

            #endregion


            #region Metric to Imperial Unit Map
            //Create Dictionary Mapping MetricUnit To Imperial Unit
            _metricUnitToImperialUnitMap[MetricUnit.Bar] = ImperialUnit.Psi;
            // Each metric unit has exactly one imperial pair, and the inverse table below holds
            // the same twelve pairs reversed, so a round trip through both maps returns the
            // starting unit.
            _metricUnitToImperialUnitMap[MetricUnit.Cm] = ImperialUnit.In;
            _metricUnitToImperialUnitMap[MetricUnit.Degc] = ImperialUnit.Degf;
            _metricUnitToImperialUnitMap[MetricUnit.Kg] = ImperialUnit.Lbs;
            _metricUnitToImperialUnitMap[MetricUnit.Lph] = ImperialUnit.Gph;
            _metricUnitToImperialUnitMap[MetricUnit.Lpm] = ImperialUnit.Gpm;
            _metricUnitToImperialUnitMap[MetricUnit.M] = ImperialUnit.Ft;
            // Mps pairs with Inps and Mmps with InpS; these are two distinct enum members that
            // differ only in letter case.
            _metricUnitToImperialUnitMap[MetricUnit.Mps] = ImperialUnit.Inps; 
            _metricUnitToImperialUnitMap[MetricUnit.Mm] = ImperialUnit.Inch;
            _metricUnitToImperialUnitMap[MetricUnit.Mmps] = ImperialUnit.InpS;
            _metricUnitToImperialUnitMap[MetricUnit.N] = ImperialUnit.Lbf;
            _metricUnitToImperialUnitMap[MetricUnit.Nm] = ImperialUnit.InLbf;

            #endregion

            #region Imperial to Metric Unit Map
            _imperialUnitToMetricUnitMap[ImperialUnit.Psi] = MetricUnit.Bar;
            _imperialUnitToMetricUnitMap[ImperialUnit.In] = MetricUnit.Cm;
            _imperialUnitToMetricUnitMap[ImperialUnit.Degf] = MetricUnit.Degc;
            _imperialUnitToMetricUnitMap[ImperialUnit.Lbs] = MetricUnit.Kg;
            _imperialUnitToMetricUnitMap[ImperialUnit.Gph] = MetricUnit.Lph;
            _imperialUnitToMetricUnitMap[ImperialUnit.Gpm] = MetricUnit.Lpm;
            _imperialUnitToMetricUnitMap[ImperialUnit.Ft] = MetricUnit.M;
            _imperialUnitToMetricUnitMap[ImperialUnit.Inps] = MetricUnit.Mps; 
            _imperialUnitToMetricUnitMap[ImperialUnit.Inch] = MetricUnit.Mm;
            _imperialUnitToMetricUnitMap[ImperialUnit.InpS] = MetricUnit.Mmps;
            _imperialUnitToMetricUnitMap[ImperialUnit.Lbf] = MetricUnit.N;
            _imperialUnitToMetricUnitMap[ImperialUnit.InLbf] = MetricUnit.Nm;

            #endregion


            #region Imperial Unit String Map
            //create a map which maps each unit with and imperial counterpart
            //to it's string representation
            _imperialUnitSuffixStringMap[ImperialUnit.Psi] = "PSI";
            _imperialUnitSuffixStringMap[ImperialUnit.In] = "In";
            _imperialUnitSuffixStringMap[ImperialUnit.Degf] = "°F";
            _imperialUnitSuffixStringMap[ImperialUnit.Lbs] = "Lb";
            _imperialUnitSuffixStringMap[ImperialUnit.Gph] = "Gal/Hour";
            _imperialUnitSuffixStringMap[ImperialUnit.Gpm] = "Gal/Min";
            _imperialUnitSuffixStringMap[ImperialUnit.Ft] = "Ft";
            _imperialUnitSuffixStringMap[ImperialUnit.Inps] = "In/s";
            // Inch and In share the suffix "In", so a suffix string alone cannot show which of the
            // two units it came from.
            _imperialUnitSuffixStringMap[ImperialUnit.Inch] = "In";
            // InpS shows as "In/S", while Inps shows as "In/s".
            _imperialUnitSuffixStringMap[ImperialUnit.InpS] = "In/S";
            _imperialUnitSuffixStringMap[ImperialUnit.Lbf] = "Lbf";
            _imperialUnitSuffixStringMap[ImperialUnit.InLbf] = "In Lbf";
            #endregion


            #region Neutral Unit String Map
            //create a map which maps each unit with and neutral counterpart
            //to it's string representation

            _neutralUnitStringSuffixMap[NeutralUnit.Ampere] = "A";
            _neutralUnitStringSuffixMap[NeutralUnit.Deg] = "°";
            _neutralUnitStringSuffixMap[NeutralUnit.MilliAmp] = "mA";
            _neutralUnitStringSuffixMap[NeutralUnit.MilliVoltage] = "mV";
            _neutralUnitStringSuffixMap[NeutralUnit.Percent] = "%";
            _neutralUnitStringSuffixMap[NeutralUnit.Voltage] = "V";
            _neutralUnitStringSuffixMap[NeutralUnit.Sec] = "sec";
            _neutralUnitStringSuffixMap[NeutralUnit.MSecs] = "ms";
            #endregion


            #region Units Multiplication Factor Table
            //************************************
            //Create a dictionary that will translate a specified metric type to it's 
            //imperial cpuunter part.
            
            //we use floats for all unit conversions , increases range relative to other fixed point
            //data types ,however accuracy of platform dependent and not garanteed.
            //
            _metricMultFactors[MetricUnit.Bar] = new MultFactorConverter() { ConversionFactor = 14.503774f };
            // Each factor relates a metric unit to its imperial pair; for example, 1 cm is
            // 0.39370078 in.
            _metricMultFactors[MetricUnit.Cm] = new MultFactorConverter() { ConversionFactor = 0.39370078f };
            // Degc is the only entry not built from a single factor.
            _metricMultFactors[MetricUnit.Degc] = new FahrenheitConverter();
            _metricMultFactors[MetricUnit.Kg] = new MultFactorConverter() { ConversionFactor = 2.2046225f };
            _metricMultFactors[MetricUnit.Lph] = new MultFactorConverter() { ConversionFactor = 0.26417205f };
            // Lph and Lpm share 0.26417205 because each pairs with a gallon unit over the same
            // time base, so only the volume part converts.
            _metricMultFactors[MetricUnit.Lpm] = new MultFactorConverter() { ConversionFactor = 0.26417205f };
            _metricMultFactors[MetricUnit.M] = new MultFactorConverter() { ConversionFactor = 3.28084f };
            // Mps pairs with Inps, so it uses the metre-to-inch factor rather than metres to feet.
            _metricMultFactors[MetricUnit.Mps] = new MultFactorConverter() { ConversionFactor = 39.37008f };
            _metricMultFactors[MetricUnit.Mm] = new MultFactorConverter() { ConversionFactor = 0.03937008f };
            _metricMultFactors[MetricUnit.Mmps] = new MultFactorConverter() { ConversionFactor = 0.03937008f };
            _metricMultFactors[MetricUnit.N] = new MultFactorConverter() { ConversionFactor = 0.22480895f };
            // Nm pairs with InLbf, so 8.850746 converts newton-metres to inch-pounds-force, not to
            // foot-pounds.
            _metricMultFactors[MetricUnit.Nm] = new MultFactorConverter() { ConversionFactor = 8.850746f };
            #endregion
 

        }
        #endregion

    }

    #region Fahrenheit Converter Class
    /// <summary>
    /// Because Fahrenheit conversion from metric requires an additive factor as well as a multiplicand
    /// it needs to be handled in a different manner than the normal multiplicand Factor
    /// </summary>
    class FahrenheitConverter:IUnitConverter
    {

        #region IUnitConerter Members

        /// <summary>
        /// Computes F = C × 9 / 5 + 32 in float; for example, 100 becomes 900, then 180, then 212.
        /// </summary>
        public float Convert(float inputValue)
        {
            float fah = inputValue * 9.0f;
            fah /= 5.0f;
            fah += 32.0f;

            return fah;
        }

        /// <summary>
        /// Computes the inverse C = (F − 32) × 5 / 9; for example, 212 becomes 180, then 900, then
        /// 100. Reverse(Convert(x)) therefore returns x up to float rounding.
        /// </summary>
        public float Reverse(float convertValue)
        {
            float celsius = convertValue - 32.0f;
            celsius *= 5.0f;
            celsius /= 9.0f;
            return celsius;
        }

        #endregion
    }
    #endregion
}
