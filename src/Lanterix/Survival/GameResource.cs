/*
 * Pairs a Resource with an integer amount, part of which can be reserved: locking raises a private
 * planned-use count, and CurrentAmount subtracts it from Amount. The arithmetic and comparison
 * operators act on Amount only and throw when the two operands hold different resources. Operator
 * results and clones start with no planned use.
 */
using System;

namespace RG.Lanterix.Survival
{
    [Serializable]
    public class GameResource : ICloneable
    {
        public static string CHEMICAL_ID = "resource_chemical";
        public static string MINERAL_ID = "resource_mineral";
        public static string POWER_ID = "resource_power";

        public Resource Resource;
        public int Amount;

        /// <summary>
        /// Reserved part of Amount. Unity does not serialize it, since it is private without
        /// SerializeField, and neither the operators nor Clone copy it.
        /// </summary>
        private int _plannedUse;

        public GameResource(Resource resource, int amount)
        {
            Resource = resource;
            Amount = amount;
        }

        public GameResource(Resource resource)
        {
            // Amount is left at its default of 0.
            Resource = resource;
        }

        public int CurrentAmount
        {
            get
            {
                return Amount - _plannedUse;
            }
        }

        public static GameResource operator + (GameResource a, GameResource b)
        {
            // Resources are matched through Resource.Equals; a mismatch throws a plain Exception,
            // as in every operator below.
            if(!a.Resource.Equals(b.Resource))
            {
                throw new Exception();
            }

            // Example: 5 plus 3 of the same resource gives a new object with Amount 8 and no
            // planned use; the operands are unchanged.
            GameResource resource = new GameResource(a.Resource);
            resource.Amount = a.Amount + b.Amount;
            return resource;
        }

        public static GameResource operator - (GameResource a, GameResource b)
        {
            if (!a.Resource.Equals(b.Resource))
            {
                throw new Exception();
            }

            GameResource resource = new GameResource(a.Resource);
            // The result can go below zero: 2 minus 5 gives -3.
            resource.Amount = a.Amount - b.Amount;
            return resource;
        }

        public static bool operator >(GameResource a, GameResource b)
        {
            if (!a.Resource.Equals(b.Resource))
            {
                throw new Exception();
            }

            return a.Amount > b.Amount;
        }

        public static bool operator <(GameResource a, GameResource b)
        {
            if (!a.Resource.Equals(b.Resource))
            {
                throw new Exception();
            }

            return a.Amount < b.Amount;
        }

        public static bool operator <=(GameResource a, GameResource b)
        {
            if (!a.Resource.Equals(b.Resource))
            {
                throw new Exception();
            }

            return a.Amount <= b.Amount;
        }

        public static bool operator >=(GameResource a, GameResource b)
        {
            if (!a.Resource.Equals(b.Resource))
            {
                throw new Exception();
            }

            return a.Amount >= b.Amount;
        }

        public override string ToString()
        {
            // Formats as the resource name followed by the amount in parentheses.
            return string.Format("{0} ({1})", Resource.Name, Amount);
        }

        public object Clone()
        {
            return new GameResource(Resource, Amount);
        }

        public bool CanLock(int amount = 1)
        {
            // Example: Amount 5 with 3 planned gives true for CanLock(2) and false for CanLock(3).
            return Amount - _plannedUse - amount >= 0;
        }

        public void Lock(int amount = 1)
        {
            // A lock that would push planned use past Amount is ignored rather than partly
            // applied.
            if(Amount - _plannedUse - amount < 0)
            {
                return;
            }

            _plannedUse += amount;
        }

        public void Unlock(int amount = 1)
        {
            // Unlocking more than is planned is ignored: with 3 planned, Unlock(4) leaves 3.
            if (_plannedUse - amount < 0)
            {
                return;
            }

            _plannedUse -= amount;
        }
    }
}
