/*
 * Rotates each ASCII letter 13 places within its case and leaves every other character unchanged.
 * Transform and ReTransform run identical steps, and since 13 is half of 26, applying either one
 * twice gives back the input.
 */
namespace Dorrero.InsightII.ConfigurationManager
{
    public static class Rot13
    {
        public static string Transform(string value)
        {
            char[] array = value.ToCharArray();
            for (int i = 0; i < array.Length; i++)
            {
                int number = (int)array[i];

                // Lowercase 'a' to 'm' move up 13 and 'n' to 'z' move down 13, so 'c' (99) becomes
                // 'p' (112) and 'p' becomes 'c'. Uppercase letters split the same way at 'M'.
                if (number >= 'a' && number <= 'z')
                {
                    if (number > 'm')
                    {
                        number -= 13;
                    }
                    else
                    {
                        number += 13;
                    }
                }
                else if (number >= 'A' && number <= 'Z')
                {
                    if (number > 'M')
                    {
                        number -= 13;
                    }
                    else
                    {
                        number += 13;
                    }
                }
                array[i] = (char)number;
            }
            return new string(array);
        }

        /// <summary>
        /// Same body as Transform, so the two are interchangeable; a null string throws
        /// NullReferenceException from ToCharArray.
        /// </summary>
        public static string ReTransform(string value)
        {
            char[] array = value.ToCharArray();
            for (int i = 0; i < array.Length; i++)
            {
                int number = (int)array[i];

                if (number >= 'a' && number <= 'z')
                {
                    if (number > 'm')
                    {
                        number -= 13;
                    }
                    else
                    {
                        number += 13;
                    }
                }
                else if (number >= 'A' && number <= 'Z')
                {
                    if (number > 'M')
                    {
                        number -= 13;
                    }
                    else
                    {
                        number += 13;
                    }
                }
                array[i] = (char)number;
            }
            return new string(array);
        }
    }   
}
