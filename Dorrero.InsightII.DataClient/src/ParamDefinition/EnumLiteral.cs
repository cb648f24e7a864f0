/*
 * Pairs an integer value with a key and a display string; the parameterless constructor leaves
 * both strings null and the value 0.
 */
using System;

namespace Dorrero.InsightII.DataClient.ParamDefinition
{
    [Serializable]
    public class EnumLiteral
    {

        //constructors
        public EnumLiteral()
        { 
        
        }

        /// <summary>
        /// The displayKey argument is stored as LiteralKey.
        /// </summary>
        public EnumLiteral(string displayKey ,string displayString , int literalValue)
        {
            this.LiteralKey = displayKey;
            this.DisplayString = displayString;
            this.LiteralValue = literalValue;
            
        }


        //properties
        public string DisplayString
        {
            get;
            internal set;
        }

        public string LiteralKey
        {
            get;
            internal set;
        }

        public int LiteralValue
        {
            get;
            internal set;
        }
    }
}
