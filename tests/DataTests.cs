using UnityEngine;
using Xunit;

/// <summary>
/// The data the jobs load: the text table, the settings files and the level catalogue, read by
/// the game's own loaders.
/// </summary>
public class DataTests
{
	public DataTests()
	{
		InProcess.Start();
	}

	[Fact]
	public void TheTextTableFillsParametersAndAddsTheTidPrefix()
	{
		Assert.Equal("Make 5 choruses", TextManager.Instance.getText("ACHIEVEMENTS_CHORUS_CREATED", new[] { "5" }));
	}

	[Fact]
	public void WithNoLanguageChosenTheDevicesLanguagePicksItsColumn()
	{
		var expected = new[] {
			(SystemLanguage.Hebrew, TextManager.LANGUAGE.he),
			(SystemLanguage.Icelandic, TextManager.LANGUAGE.island),
			(SystemLanguage.Norwegian, TextManager.LANGUAGE.nb),
		};
		try
		{
			foreach (var (device, language) in expected)
			{
				Application.systemLanguage = device;
				new TextManager();
				Assert.Equal(language, TextManager.CURRENT_LANGUAGE);
			}
		}
		finally
		{
			TextManager.CURRENT_LANGUAGE = TextManager.LANGUAGE.en;
		}
	}

	[Fact]
	public void TheServerRequestsCarryTheApiVersionOfTheProfileSettings()
	{
		Assert.Equal("1", GeneralManager.getAPIVersionNumberString());
	}

	[Fact]
	public void EveryLevelOfTheCatalogueLoadsWithAFullBoard()
	{
		Assert.Equal(80, GeneralManager.LevelCount);
		for (int id = 0; id < GeneralManager.LevelCount; id++)
		{
			Level level = GeneralManager.LoadTiledLevel(id);
			Assert.NotNull(level);
			Assert.Equal(level.width * level.height, level.tiles.Length);
			Assert.NotEmpty(level.objectives);
		}
	}

	[Fact]
	public void TheBoardsLastDataRowIsTheBottomRow()
	{
		// Level 9 has one layer of ice on the last row of its data.
		Level level = GeneralManager.LoadTiledLevel(9);
		for (int x = 0; x < level.width; x++)
		{
			Assert.NotEqual(0, level.tiles[x]._Special & TileBase.SPECIAL_BITS_ICE);
			Assert.Equal(0, level.tiles[(level.height - 1) * level.width + x]._Special & TileBase.SPECIAL_BITS_ICE);
		}
	}
}
