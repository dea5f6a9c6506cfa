// Stands in for Unibill's (Outlinker) Unibiller: the store and its virtual currencies ("gold", "silver").
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Balances are kept and saved to unibill.json in Application.persistentDataPath (read again when
/// that folder changes). The store is never initialised here, so nothing is ever bought: every
/// purchase count is 0 unless a test sets it.
/// </summary>
public static class Unibiller
{
	private const string FileName = "unibill.json";

	private static string _folder;
	private static Dictionary<string, decimal> _balances = new Dictionary<string, decimal>();
	private static readonly Dictionary<string, int> _purchaseCounts = new Dictionary<string, int>();

	public static bool Initialised { get { return false; } }

	public static int GetPurchaseCount(string purchasableId)
	{
		Load();
		int count;
		return _purchaseCounts.TryGetValue(purchasableId, out count) ? count : 0;
	}

	/// <summary>For tests only: pretends the player owns `count` of the item (kept in memory).</summary>
	public static void SetPurchaseCountForTest(string purchasableId, int count)
	{
		Load();
		_purchaseCounts[purchasableId] = count;
	}

	public static decimal GetCurrencyBalance(string currencyId)
	{
		Load();
		decimal balance;
		return _balances.TryGetValue(currencyId, out balance) ? balance : 0m;
	}

	public static void CreditBalance(string currencyId, decimal amount)
	{
		decimal balance = GetCurrencyBalance(currencyId);
		_balances[currencyId] = balance + amount;
		Save();
	}

	/// <summary>Refused (false, nothing changes) when the balance would go below zero.</summary>
	public static bool DebitBalance(string currencyId, decimal amount)
	{
		decimal balance = GetCurrencyBalance(currencyId);
		if (balance - amount < 0m)
		{
			return false;
		}
		_balances[currencyId] = balance - amount;
		Save();
		return true;
	}

	private static void Load()
	{
		string folder = Application.persistentDataPath;
		if (folder == _folder)
		{
			return;
		}
		_folder = folder;
		_balances = new Dictionary<string, decimal>();
		_purchaseCounts.Clear();
		string path = Path.Combine(folder, FileName);
		if (!File.Exists(path))
		{
			return;
		}
		try
		{
			_balances = JsonSerializer.Deserialize<Dictionary<string, decimal>>(File.ReadAllText(path)) ?? _balances;
		}
		catch (JsonException)
		{
			// A damaged file counts as no savings.
		}
	}

	private static void Save()
	{
		Directory.CreateDirectory(_folder);
		File.WriteAllText(Path.Combine(_folder, FileName), JsonSerializer.Serialize(_balances));
	}
}
