[Option]
ICBody = NY9T004A
Client = Quaneno
