/*
 * Serializable pair of an id string and a float value. Because it is a struct, setting a property
 * changes only that copy.
 */
using System;

using UnityEngine;

namespace Scaffold.Audio
{
	[Serializable]
	public struct Parameter
	{
		[SerializeField]
		private string m_Id;
		[SerializeField]
		private float m_Value;

		public Parameter(string id, float value)
		{
			m_Id = id;
			m_Value = value;
		}

		public string Id
        {
            get { return m_Id; }
			set { m_Id = value; }
        }

		public float Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}
	}
}
