// Stand-in for MwFramework.ManagerService, the maker's recipe and path services, with one plain
// parameter manager holding the recipe list and the parameters found by type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MwFramework.Device.Interface;
using ZallavoFramework.Core.Interfaces;

namespace MwFramework.ManagerService
{
    public class Recipes
    {
        public string CurrentRecipeName { get; set; }
    }

    public static class GlobalPathHelper
    {
        public static string G_RecipeConfigurePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RecipeConfigure");
    }

    public class ParameterManager : IParameterManager, IParamList
    {
        private readonly List<object> _parameters = new List<object>();

        public List<RecipeParameter> RecipeParameters { get; } = new List<RecipeParameter>();

        public void AddParameter(object parameter)
        {
            _parameters.Add(parameter);
        }

        public T GetParameter<T>()
        {
            return _parameters.OfType<T>().FirstOrDefault();
        }
    }
}
