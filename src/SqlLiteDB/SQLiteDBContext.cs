using System;
using System.IO;
using Microsoft.EntityFrameworkCore;

namespace SelsaVel.SqlLiteDB
{
    /// <summary>
    /// The local SQLite database: the pharmacy's medicine list (Drugs, searched in full text through DrugsFTS)
    /// and the step each drafted claim was left at.
    /// </summary>
    public class SQLiteDBContext : DbContext
    {
        public static readonly string DatabasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SelsaVel", "SelsaVel.db");

        public DbSet<Drugs> Drugs { get; set; }
        public DbSet<DrugsFTS> DrugsFTS { get; set; }
        public DbSet<DraftClaimFormState> DraftClaimFormState { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite("Data Source=" + DatabasePath);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Drugs>().ToTable("Drugs");
            modelBuilder.Entity<DraftClaimFormState>().ToTable("DraftClaimFormState").HasKey(x => x.drafted_cliam_Id);
            modelBuilder.Entity<DraftClaimFormState>().Property(x => x.drafted_cliam_Id).ValueGeneratedNever();
            // DrugsFTS is an FTS5 table kept in step with Drugs by triggers; EF only reads it.
            modelBuilder.Entity<DrugsFTS>().HasNoKey().ToView("DrugsFTS");
        }

        /// <summary>
        /// Creates the database file, its tables, and the full-text index over Drugs, where they are missing.
        /// </summary>
        public static void CreateDatabase()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(DatabasePath));
            using (var db = new SQLiteDBContext())
            {
                db.Database.EnsureCreated();
                const string columns = "drug_id, name, brand_name, pharmacy_price, insurance_company_id, user_id";
                db.Database.ExecuteSqlRaw("CREATE VIRTUAL TABLE IF NOT EXISTS DrugsFTS USING fts5(drug_id, name, brand_name, pharmacy_price, insurance_company_id UNINDEXED, user_id UNINDEXED, content='Drugs', content_rowid='id')");
                db.Database.ExecuteSqlRaw($"CREATE TRIGGER IF NOT EXISTS Drugs_ai AFTER INSERT ON Drugs BEGIN INSERT INTO DrugsFTS(rowid, {columns}) VALUES (new.id, new.drug_id, new.name, new.brand_name, new.pharmacy_price, new.insurance_company_id, new.user_id); END");
                db.Database.ExecuteSqlRaw($"CREATE TRIGGER IF NOT EXISTS Drugs_ad AFTER DELETE ON Drugs BEGIN INSERT INTO DrugsFTS(DrugsFTS, rowid, {columns}) VALUES ('delete', old.id, old.drug_id, old.name, old.brand_name, old.pharmacy_price, old.insurance_company_id, old.user_id); END");
                db.Database.ExecuteSqlRaw($"CREATE TRIGGER IF NOT EXISTS Drugs_au AFTER UPDATE ON Drugs BEGIN INSERT INTO DrugsFTS(DrugsFTS, rowid, {columns}) VALUES ('delete', old.id, old.drug_id, old.name, old.brand_name, old.pharmacy_price, old.insurance_company_id, old.user_id); INSERT INTO DrugsFTS(rowid, {columns}) VALUES (new.id, new.drug_id, new.name, new.brand_name, new.pharmacy_price, new.insurance_company_id, new.user_id); END");
            }
        }
    }
}
