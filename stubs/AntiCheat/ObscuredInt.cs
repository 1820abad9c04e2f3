// Stand-in for CodeStage AntiCheat's ObscuredInt: behaves as the plain int it holds.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        /// <summary>
        /// The library's ObscuredInt keeps its value encrypted and can report memory tampering;
        /// this field holds the value as it is.
        /// </summary>
        private int value;

        public ObscuredInt(int value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt obscured)
        {
            return obscured.value;
        }

        public bool Equals(ObscuredInt other)
        {
            return value == other.value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt other && Equals(other);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
