/*
 * Describes one duty: its type, start time, length and level, plus a number and a text. One
 * constructor fills the timing and level fields, and another fills the number, text and time,
 * which leaves length and level at 0. Unset fields keep their defaults of number 1 and empty text.
 * DutyCollection reads DutyType, Level, Time and Length to merge duties and may change Time and
 * Length on the duties it is given.
 */
using System;

namespace Quaneno.ActionConverter.Action
{
    public class Duty
    {
        private DutyType dutyType;

        public DutyType DutyType 
        {
            get
            {
                return dutyType;
            }
            set
            {
                dutyType = value;
            }
        }

        private double length = 0.0;

        public double Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
            }
        }

        private double time = 0.0;

        public double Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }

        private double level = 0.0;

        public double Level 
        {
            get 
            {
                return level;
            }
            set
            {
                level = value;
            }
        }

        private int number = 1;

        public int Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
            }
        }

        private string text = string.Empty;

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        public Duty() { }

        /// <summary>
        /// Number and text keep their defaults of 1 and empty.
        /// </summary>
        public Duty(DutyType dutyType, double time, double length, double level)
        {
            this.dutyType = dutyType;
            this.time = time;
            this.length = length;
            this.level = level;
        }

        /// <summary>
        /// Length and level stay 0 in this form.
        /// </summary>
        public Duty(DutyType dutyType, int number, string text, double time)
        {
            this.dutyType = dutyType;
            this.number = number;
            this.text = text;
            this.time = time;
        }
    }
}
