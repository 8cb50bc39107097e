// Stand-in for the CADSM motion solver (namespace INMotion2009): the expressions of motions and force
// elements, as the add-in writes them: numbers (with exponents), + - * /, unary minus, parentheses,
// sin, cos, pi, time, and for force elements DZ, VZ, AZ, WZ. SI units.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace INMotion2009
{
    public static class CSMExpression
    {
        public static double Evaluate(string expression, IDictionary<string, double> variables)
        {
            Parser p = new Parser { Text = expression, Variables = variables };
            double v = p.Sum();
            p.SkipSpaces();
            if (p.Pos != p.Text.Length) throw new FormatException("Unexpected '" + p.Text.Substring(p.Pos) + "' in " + expression);
            return v;
        }

        private class Parser
        {
            public string Text;
            public int Pos;
            public IDictionary<string, double> Variables;

            public void SkipSpaces() { while (Pos < Text.Length && char.IsWhiteSpace(Text[Pos])) Pos++; }
            private bool Take(char c)
            {
                SkipSpaces();
                if (Pos < Text.Length && Text[Pos] == c) { Pos++; return true; }
                return false;
            }

            public double Sum()
            {
                double v = Product();
                while (true)
                {
                    if (Take('+')) v += Product();
                    else if (Take('-')) v -= Product();
                    else return v;
                }
            }

            private double Product()
            {
                double v = Unary();
                while (true)
                {
                    if (Take('*')) v *= Unary();
                    else if (Take('/')) v /= Unary();
                    else return v;
                }
            }

            private double Unary()
            {
                if (Take('-')) return -Unary();
                if (Take('+')) return Unary();
                return Primary();
            }

            private double Primary()
            {
                if (Take('('))
                {
                    double v = Sum();
                    if (!Take(')')) throw new FormatException("Missing ) in " + Text);
                    return v;
                }
                SkipSpaces();
                int start = Pos;
                if (Pos < Text.Length && (char.IsDigit(Text[Pos]) || Text[Pos] == '.'))
                {
                    while (Pos < Text.Length && (char.IsDigit(Text[Pos]) || Text[Pos] == '.')) Pos++;
                    if (Pos < Text.Length && (Text[Pos] == 'E' || Text[Pos] == 'e'))
                    {
                        Pos++;
                        if (Pos < Text.Length && (Text[Pos] == '+' || Text[Pos] == '-')) Pos++;
                        while (Pos < Text.Length && char.IsDigit(Text[Pos])) Pos++;
                    }
                    return double.Parse(Text.Substring(start, Pos - start), CultureInfo.InvariantCulture);
                }
                while (Pos < Text.Length && char.IsLetter(Text[Pos])) Pos++;
                string name = Text.Substring(start, Pos - start);
                switch (name.ToLowerInvariant())
                {
                    case "sin": return Math.Sin(Argument());
                    case "cos": return Math.Cos(Argument());
                    case "pi": return Math.PI;
                }
                foreach (KeyValuePair<string, double> v in Variables)
                    if (string.Equals(v.Key, name, StringComparison.OrdinalIgnoreCase)) return v.Value;
                throw new FormatException("Unknown name '" + name + "' in " + Text);
            }

            private double Argument()
            {
                if (!Take('(')) throw new FormatException("Missing ( in " + Text);
                double v = Sum();
                if (!Take(')')) throw new FormatException("Missing ) in " + Text);
                return v;
            }
        }
    }
}
