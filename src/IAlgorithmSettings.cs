/*
 * Ties a named list of settings to an algorithm Type, with a call to reset defaults. Apply and
 * Fetch take the algorithm as a plain object, and Save and Load go through a storage writer and
 * reader.
 */
using System;
using System.Collections.Generic;
using Dalledor.Setup.Settings;
using Dalledor.Storage;

namespace Recar2.Algorithms
{
    public interface IAlgorithmSettings
    {
        string AlgorithmName { get; }

        Type AlgorithmType { get; }

        IReadOnlyList<IGeneralSetting> Settings { get; }

        void SetDefaults();

        void Apply(object algorithm);

        void Fetch(object algorithm);

        void Save(IObjectStorageWriter writer);

        void Load(IObjectStorageReader reader);
    }
}
