/*
 * Contract for a server that answers queries about the students in its Students list.
 */
using System.Collections.Generic;
using Drabevex.BagorMolot.Domain;

namespace Drabevex.BagorMolot.Core.Trainer
{
    public interface IMobileService
    {
        List<Student> Students { get; set; }

        void RunServer();
    }
}
