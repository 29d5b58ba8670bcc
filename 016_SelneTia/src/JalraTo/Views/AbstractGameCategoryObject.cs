/*
 * Serialized pairing of a game category with a value of type T, exposed read-only.
 */
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace SelneTia.JalraTo.Views
{
    public abstract class AbstractGameCategoryObject<T>
    {
        [SerializeField] private GameCategory _gameCategory;
        [SerializeField] private T _value;

        public GameCategory GameCategory => _gameCategory;
        public T Value => _value;
    }
}
