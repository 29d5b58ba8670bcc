/*
 * Turns an A/B test JSON object into an experiment name, a value and an optional list of typed
 * parameters. AbTest.Read reads the two strings, then hands each element of the parameters array
 * to AbTestParameterFactory. The factory picks an AbTestParameter<T> from the element's type
 * string, lets Read fill the name, and assigns the value itself. Elements whose type is not
 * string, int or float come back as null and are dropped from the list.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class AbTest : IAbTest
    {
        public string ExperimentName { get; private set; }
        public IList<IAbTestParameter> Parameters { get; private set; }
        public string Value { get; private set; }

        public void Read(IJSonObject input)
        {
            // experiment_name and value are read without a Contains check, so every input is
            // expected to carry both.
            ExperimentName = input["experiment_name"].StringValue;
            Value = input["value"].StringValue;
            // Parameters stays null when the key is absent or holds JSON null. An empty array
            // gives an empty list.
            if (input.Contains("parameters") && !input["parameters"].IsNull)
            {
                Parameters = new List<IAbTestParameter>();
                foreach (IJSonObject parameter in input["parameters"].ArrayItems)
                {
                    IAbTestParameter param = AbTestParameterFactory.Create(parameter);
                    if (param != null)
                        Parameters.Add(param);
                }
            }
        }
    }

    internal class AbTestParameter<T> : IJSonReadable, IAbTestParameter<T>, IAbTestParameter
    {
        public string Name { get; private set; }
        public T Value { get; internal set; }

        public System.Type ValueType()
        {
            return typeof(T);
        }

        /// <summary>
        /// The comparison is exact type equality, so an AbTestParameter&lt;int&gt; answers false
        /// for typeof(long) or typeof(object).
        /// </summary>
        public bool IsTypeOf(System.Type type)
        {
            return type == typeof(T);
        }

        public void Read(IJSonObject input)
        {
            Name = input["name"].StringValue;
        }
    }

    internal static class AbTestParameterFactory
    {
        public static IAbTestParameter Create(IJSonObject input)
        {
            string type = input["type"].StringValue;
            switch (type)
            {
                case "string":
                    AbTestParameter<string> stringParam = new AbTestParameter<string>();
                    // Read sets only Name, so Value must be assigned after it. For example,
                    // {"type":"int","name":"n","value":3} yields an AbTestParameter<int> named n
                    // with Value 3.
                    stringParam.Read(input);
                    stringParam.Value = input["value"].StringValue;
                    return stringParam;
                case "int":
                    AbTestParameter<int> intParam = new AbTestParameter<int>();
                    intParam.Read(input);
                    intParam.Value = input["value"].Int32Value;
                    return intParam;
                case "float":
                    AbTestParameter<float> floatParam = new AbTestParameter<float>();
                    floatParam.Read(input);
                    floatParam.Value = input["value"].SingleValue;
                    return floatParam;
            }
            return null;
        }
    }
}
