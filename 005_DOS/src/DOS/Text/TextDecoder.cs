namespace DOS.Text {
    internal static class TextDecoder {
        internal static string Decode(string encoded) {
            char[] chars = encoded.ToCharArray();
            char[] source = chars;
            int remaining = chars.Length;

            while (true) {
                if (remaining <= 0) {
                    return string.Intern(new string(chars));
                }
                int position = remaining - 1;
                int index = position;
                chars[position] = (char)((int)source[index] - 5225);
                chars = source;
                remaining = index;
            }
        }
    }
}
