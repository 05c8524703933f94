global using TaldeNor.DataTypes;
