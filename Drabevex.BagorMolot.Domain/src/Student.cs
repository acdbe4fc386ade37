/*
 * Groups one student with an exam record and device details; both are created in the constructor
 * and, having private setters, stay the same objects.
 */
namespace Drabevex.BagorMolot.Domain
{
    public class Student
    {
        public int Id { get; set; }

        // For Information
        public string Name { get; set; } = "";

        public Exam Exam { get; private set; }

        public DeviceInfo DeviceInfo { get; private set; }  // (internet or bluetoth)  
               
        public Student()
        {
            Exam = new Exam();
            DeviceInfo = new DeviceInfo();
        }
    }
}
